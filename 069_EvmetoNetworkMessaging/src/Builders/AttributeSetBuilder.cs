/*
 * Builds a named AttributeSet fluently: the constructor names it, each WithAttribute call appends
 * an item and returns the builder, and Build or the implicit conversion return that same instance,
 * so later calls still change it.
 */
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   public class AttributeSetBuilder
   {
      private readonly AttributeSet _attributeSet = new AttributeSet();

      public AttributeSetBuilder(string name)
      {
         _attributeSet = new AttributeSet
                          {
                              Name = name
                          };
      }

      public AttributeSet Build()
      {
         return _attributeSet;
      }

      /// <summary>
      /// Appends with no check for duplicate names; the item's Namespace stays empty, as
      /// AttributeSetItem's constructor sets it.
      /// </summary>
      public AttributeSetBuilder WithAttribute(string name, string value)
      {
          _attributeSet.Attributes.Add(new AttributeSetItem
                                      {
                                          Name = name,
                                          Content = value
                                      });

         return this;
      }

      public static implicit operator AttributeSet(AttributeSetBuilder builder)
      {
         return builder.Build();
      }
   }
}
