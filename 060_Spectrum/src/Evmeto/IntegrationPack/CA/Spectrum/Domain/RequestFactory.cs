/*
 * Builds the request objects sent to the Spectrum REST service from activity commands. An event
 * request resolves the event type by its code and parses the model handle. It then binds one
 * varbind per attribute of that event type, with the value taken from the command inputs. Alarm
 * and model requests ask for every attribute the provider knows. When filters are given, they AND
 * together one comparison per filter, using GetValue to convert the value and GetChoice to pick
 * the operator. The alarm subscription request reuses the filtered alarm request and wraps it in
 * pull delivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain
{
   public class RequestFactory
    {
       public static eventrequest CreateEventRequest(CreateEventCommand command, IListProvider<EventType> provider)
       {
           // Single throws when no event type, or more than one, has the command's code.
           EventType selectedType = provider.GetItems().Single(type => type.Code == command.EventCode);
           eventtype eventType = new eventtype() {id = command.EventCode};
           
           //Build Models
           string mh = ParserUtils.GetModelHandle(command.ModelHandle);
           targetmodels models;
           // GetModelHandle returns its input unchanged when the input has no parenthesized part,
           // so only an empty handle string reaches the throw.
           if (mh != string.Empty)
           {
                models = new targetmodels() { Items = new model1[]{new model1(){mh = mh}}};
           }
           else
           {
                throw new RequestBuilderException("RequestFactory: Failed parsing Model Handle.");
           }
           
           
           // Prepare Attributes
           var attributes = new List<varbind>();
            // Each entry is an attribute string in the braced form parsed by GetAttributeId.
            // Varbinds keep the order of the event type's attributes.
            foreach (string s in selectedType.Attributes)
            {
                // The input is looked up by the whole attribute string, not by the parsed id. When
                // there are no inputs the value is empty.
                string value = GetStringValue(s, command.Inputs);
                string id = ParserUtils.GetAttributeId(s);
                // One entry that does not match the braced pattern aborts the whole request.
                if (id != string.Empty)
                {
                    attributes.Add(new varbind() {id = id, Text = new string[]{value}});
                }
                else
                {
                    throw new RequestBuilderException("RequestFactory: Failed parsing Attribute.");
                }
            }

           @event evt = new @event() {eventtype = eventType, targetmodels = models, varbind = attributes.ToArray()};
           // The request carries a single event, with a throttle size of 10.
           return new eventrequest() { @event = new @event[] { evt }, throttlesize = 10, throttlesizeSpecified = true};
       }

       public static alarmrequest CreateAlarmRequest(GetAlarmCommand command, IListProvider<AttributeInfo> provider)
       {
           return CreateAlarmRequest(command.Filters, provider);
       }

       /// <summary>
       /// The alarm id becomes the only item, and every known attribute is requested for it.
       /// </summary>
       public static alarmrequest CreateAlarmRequest(GetAlarmByIdCommand command, IListProvider<AttributeInfo> provider)
       {
           var requestedAttributes = provider.GetItems().Select(attribute => new requestedattribute() {id = attribute.Id})
                                       .ToList();
           var alarm = new alarm1() { id = command.Id };

           var request = new alarmrequest()
                             {
                                 requestedattribute = requestedAttributes.ToArray(),
                                 Items = new object[] {alarm},
                                 throttlesize = 100,
                                 throttlesizeSpecified = true,
                             };
           return request;
       }

       /// <summary>
       /// The alarm request and the subscription request share this builder, so a filter change
       /// here affects both.
       /// </summary>
       private static alarmrequest CreateAlarmRequest(IFilterCollection filters, IListProvider<AttributeInfo> provider)
       {
           List<object> comparisons = new List<object>();
           List<ItemsChoiceType> items = new List<ItemsChoiceType>();

           var requestedAttributes = provider.GetItems().Select(attribute => new requestedattribute() {id = attribute.Id})
               .ToList();

           alarmrequest request = null;

           // With no filters the request carries only the throttle size of 100 and the requested
           // attributes, and no attribute filter.
           if (filters.AsQueryable().Count() > 0)
           {
               foreach (IFilterCriteria filter in filters)
               {
                   // A filter name must match exactly one attribute label. An unknown or
                   // duplicated label makes Single throw.
                   AttributeInfo attributeInfo = provider.GetItems().Single(type => type.Label == filter.Name);
                   string value = GetValue(filter, attributeInfo);

                   var attributevaluetype = new attributevaluetype()
                   {
                       id = attributeInfo.Id,
                       value = value,
                   };
                   var comparisonopertype = new comparisonopertype()
                   {
                       Item = attributevaluetype,
                       ItemElementName = ItemChoiceType.attribute
                   };

                   // comparisons and items grow in step, so ItemsElementName[i] names the operator
                   // for comparison i. Both lists must be added to together.
                   var choice = GetChoice(filter);

                   comparisons.Add(comparisonopertype);
                   items.Add(choice);
               }

               // All comparisons are joined with and. For example, filters Severity equals 3 and
               // Acknowledged equals false require both conditions to hold.
               var binaryopertype = new binaryopertype() { Items = comparisons.ToArray(), ItemsElementName = items.ToArray() };
               var filteredmodelstype = new filteredmodelstype() { Item = binaryopertype, ItemElementName = ItemChoiceType1.and };
               var searchcriteria = new searchcriteria() { Item = filteredmodelstype, ItemElementName = ItemChoiceType3.filteredmodels };
               var attributefilter = new attributefilter() { Item = searchcriteria, ItemElementName = ItemChoiceType4.searchcriteria };

               request = new alarmrequest()
               {
                   attributefilter = attributefilter,
                   throttlesize = 100,
                   throttlesizeSpecified = true,
                   requestedattribute = requestedAttributes.ToArray()
               };
           }
           else
           {
               request = new alarmrequest() {throttlesize = 100, throttlesizeSpecified = true, requestedattribute = requestedAttributes.ToArray()};
           }
           return request;
       }

       /// <summary>
       /// Model requests use the same filter handling as alarm requests, but with a throttle size
       /// of 2.
       /// </summary>
       public static modelrequest CreateModelRequest(GetModelCommand command, IListProvider<AttributeInfo> provider)
       {
           return CreateModelRequest(command.Filters, provider);
       }

       private static modelrequest CreateModelRequest(IFilterCollection filters, IListProvider<AttributeInfo> provider)
       {
           List<object> comparisons = new List<object>();
           List<ItemsChoiceType> items = new List<ItemsChoiceType>();

           var requestedAttributes = provider.GetItems().Select(attribute => new requestedattribute() { id = attribute.Id })
               .ToList();

           modelrequest request = null;

           // With no filters the model request has no target models, only the throttle size and
           // the requested attributes.
           if (filters.AsQueryable().Count() > 0)
           {
               foreach (IFilterCriteria filter in filters)
               {
                   AttributeInfo attributeInfo =  provider.GetItems().Single(type => type.Label == filter.Name);
                   string value = GetValue(filter, attributeInfo);

                   var attributevaluetype = new attributevaluetype()
                   {
                       id = attributeInfo.Id,
                       value = value,
                   };
                   var comparisonopertype = new comparisonopertype()
                   {
                       Item = attributevaluetype,
                       ItemElementName = ItemChoiceType.attribute           
                   };

                   var choice = GetChoice(filter);

                   comparisons.Add(comparisonopertype);
                   items.Add(choice);
               }

               var binaryopertype = new binaryopertype() {Items = comparisons.ToArray(), ItemsElementName = items.ToArray()};
               var filteredmodelstype = new filteredmodelstype() {Item = binaryopertype, ItemElementName = ItemChoiceType1.and};
               var searchcriteria = new searchcriteria() {Item = filteredmodelstype, ItemElementName = ItemChoiceType3.filteredmodels };
               // For models, the search criteria are wrapped in a modelssearch inside targetmodels
               // instead of an attribute filter.
               var modelssearch = new modelssearch() {Item = searchcriteria};
               var targetmodels = new targetmodels() { Items = new modelssearch[] { modelssearch } };

               request = new modelrequest()
               {
                   throttlesize = 2,
                   throttlesizeSpecified = true,
                   targetmodels = targetmodels,
                   requestedattribute = requestedAttributes.ToArray()
               };
           }
           else
           {
               request = new modelrequest() { throttlesize = 2, throttlesizeSpecified = true, requestedattribute = requestedAttributes.ToArray() };
           }
           return request;
       }

       /// <summary>
       /// The filtered alarm request is reused as the single simple alarm request of the
       /// subscription.
       /// </summary>
       public static subscriptionrequest CreateAlarmSubscriptionRequest(MonitorAlarmCommand command, IListProvider<AttributeInfo> provider)
       {
           var alarmRequest = CreateAlarmRequest(command.Filters, provider);
           pulldeliverymode pullDeliveryMode = new pulldeliverymode()
           {
               maxnotifications = 50,
               pullinterval = Convert.ToUInt32(command.MonitorInterval * 1000)
           };
           return new subscriptionrequest() {Item = pullDeliveryMode, alarmrequest = new simplealarmrequest[] {alarmRequest}};
       }

       /// <summary>
       /// An attribute with choices maps the selected label to its underlying value. A DateTime
       /// attribute becomes Unix seconds, computed in UTC, as text. Any other attribute passes its
       /// value through as a string.
       /// </summary>
       private static string GetValue(IFilterCriteria filter, AttributeInfo attributeInfo)
       {
           if (attributeInfo.HasChoices)
           {
               return GetValueFromSelectedChoice(attributeInfo, filter.Value.AsString());
           }
            
           // A local filter time is first converted to UTC. The Unix epoch itself therefore gives
           // "0" whatever the machine's time zone.
           string value = attributeInfo.AttributeType.DataType == typeof (DateTime)
                              ? DateUtils.DateTimeToUnixTimestamp(filter.Value.AsDateTime().ToUniversalTime()).ToString()
                              : filter.Value.AsString();
           return value;
       }

       /// <summary>
       /// Any relation not listed, including plain equality, falls back to equals. After and
       /// GreaterThan both map to greaterthan, and Before and LessThan both map to lessthan.
       /// </summary>
       private static ItemsChoiceType GetChoice(IFilterCriteria filter)
       {
           ItemsChoiceType choice = ItemsChoiceType.equals;
           switch (filter.Relation)
           {
               case (Relation.After): 
                   choice = ItemsChoiceType.greaterthan; 
                   break;
               case (Relation.Before):
                   choice = ItemsChoiceType.lessthan;
                   break;
               case (Relation.HasSubstring): 
                   choice = ItemsChoiceType.hassubstring; 
                   break;
               case (Relation.DoesNotHaveSubstring):
                   choice = ItemsChoiceType.doesnothavesubstring; 
                   break;
               case (Relation.HasSuffix): 
                   choice = ItemsChoiceType.hassuffix; 
                   break;
               case (Relation.EqualsIgnoreCase):
                   choice = ItemsChoiceType.equalsignorecase; 
                   break;

               case (Relation.GreaterThan):
                   choice = ItemsChoiceType.greaterthan; 
                   break;
               case (Relation.GreaterThanEquals): 
                   choice = ItemsChoiceType.greaterthanorequals; 
                   break;
               case (Relation.LessThan):
                   choice = ItemsChoiceType.lessthan; 
                   break;
               case (Relation.LessThanEquals):
                   choice = ItemsChoiceType.lessthanorequals; 
                   break;
               case (Relation.DoesNotEqual):
                   choice = ItemsChoiceType.doesnotequal; 
                   break;
               case (Relation.HasPrefix):
                   choice = ItemsChoiceType.hasprefix; 
                   break;
           }
           return choice;
       }

       private static string GetValueFromSelectedChoice(AttributeInfo attribute, string value)
       {
           // Labels are matched case-sensitively, and the first matching choice wins.
           var selection = attribute.Choices.FirstOrDefault(x => x.Label.Equals(value));
           if (selection == null)
           {
               // An unknown label fails the whole request. The message names both the value and
               // the field.
               throw new ApplicationException(string.Format("The value '{0}' is not a valid selection for the {1} field", value, attribute.Label));
           }
           return selection.Value;
       }

       /// <summary>
       /// A null input collection gives an empty value for every attribute instead of throwing.
       /// </summary>
       private static string GetStringValue(string name, IInputCollection inputs)
       {
           if (inputs != null)
           {
               return inputs.GetValue(name);
           }

           return string.Empty;
       }
    }
}
