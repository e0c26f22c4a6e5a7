// Stand-in for Orchestrator's handling of a pack: finds its activities, fills their configuration and inputs,
// designs them and runs them in either style (IActivity, or [ActivityMethod] with attributed properties).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Orchestrator.Host
{
    public static class ActivityHost
    {
        public static IEnumerable<Type> Activities(Assembly pack) =>
            pack.GetTypes().Where(t => !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>() != null);

        public static string NameOf(Type activity) => activity.GetCustomAttribute<ActivityAttribute>().Name ?? activity.Name;

        public static Type Find(Assembly pack, string name) =>
            Activities(pack).FirstOrDefault(t => NameOf(t) == name) ?? throw new ArgumentException($"The pack has no activity named '{name}'.");

        /// <summary>Reads a settings file of Name=Value lines for an activity's configuration.</summary>
        public static Dictionary<string, string> ReadSettings(string path) =>
            File.ReadAllLines(path)
                .Where(l => l.Contains("=") && !l.TrimStart().StartsWith("#"))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());

        /// <summary>Creates the activity and fills its [ActivityConfiguration] property from the settings.</summary>
        public static object Create(Type activity, IDictionary<string, string> settings)
        {
            var instance = Activator.CreateInstance(activity);
            foreach (var property in activity.GetProperties().Where(p => p.GetCustomAttribute<ActivityConfigurationAttribute>() != null))
            {
                var configuration = Activator.CreateInstance(property.PropertyType);
                Fill(configuration, settings ?? new Dictionary<string, string>());
                property.SetValue(instance, configuration);
            }
            return instance;
        }

        /// <summary>Sets each [ActivityInput] property whose input has a value.</summary>
        public static void Fill(object target, IDictionary<string, string> values)
        {
            foreach (var property in target.GetType().GetProperties())
            {
                var input = property.GetCustomAttribute<ActivityInputAttribute>();
                if (input == null || !property.CanWrite) continue;
                if (values.TryGetValue(input.Name ?? property.Name, out var text))
                    property.SetValue(target, RuntimeValue.Convert(text, property.PropertyType));
                else if (input.Default != null && property.PropertyType.IsInstanceOfType(input.Default))
                    property.SetValue(target, input.Default);
            }
        }

        public static ActivityDesigner Design(Type activity, IDictionary<string, string> settings, IDictionary<string, string> inputs)
        {
            var instance = Create(activity, settings);
            var designer = new ActivityDesigner();
            if (instance is IActivityWithRedesign redesign && inputs != null && inputs.Count > 0)
                redesign.Redesign(designer, new ActivityRequest(inputs));
            else if (instance is IActivity imperative)
                imperative.Design(designer);
            DesignDeclared(activity, designer);
            return designer;
        }

        /// <summary>The inputs, filters and outputs declared by attributes, where the designer has not added them.</summary>
        private static void DesignDeclared(Type activity, ActivityDesigner designer)
        {
            foreach (var property in activity.GetProperties())
            {
                var input = property.GetCustomAttribute<ActivityInputAttribute>();
                if (input != null && designer.Inputs.All(i => i.Name != (input.Name ?? property.Name)))
                {
                    var designed = designer.AddInput(input.Name ?? property.Name);
                    if (input.Default != null) designed.WithDefaultValue(input.Default);
                    if (input.Optional) designed.NotRequired();
                    if (input.Options != null) designed.WithListBrowser(input.Options.Split(','));
                    else if (property.PropertyType == typeof(bool)) designed.WithBooleanBrowser();
                    else if (property.PropertyType.IsEnum) designed.WithListBrowser(Enum.GetNames(property.PropertyType));
                }
                var filter = property.GetCustomAttribute<ActivityFilterAttribute>();
                if (filter != null && designer.Filters.All(f => f.Name != (filter.Name ?? property.Name)))
                {
                    var designed = (DesignedFilter)designer.AddFilter(filter.Name ?? property.Name);
                    designed.Relations = filter.Relations;
                    if (filter.Options != null) designed.Options.AddRange(filter.Options.Split(','));
                }
                var output = property.GetCustomAttribute<ActivityOutputAttribute>();
                if (output == null) continue;
                var data = ItemType(property.PropertyType);
                if (data != null) designer.AddCorellatedData(data);
                else if (designer.Outputs.All(o => o.Name != (output.Name ?? property.Name)))
                    designer.AddOutput(output.Name ?? property.Name).WithDescription(output.Description);
            }
        }

        /// <summary>The [ActivityData] type an output property holds, alone or as a collection.</summary>
        private static Type ItemType(Type type)
        {
            if (type.GetCustomAttribute<ActivityDataAttribute>() != null) return type;
            var element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) ? type.GetGenericArguments().Last() : null;
            return element?.GetCustomAttribute<ActivityDataAttribute>() != null ? element : null;
        }

        public static ActivityResponse Run(Type activity, IDictionary<string, string> settings, IDictionary<string, string> inputs, IEnumerable<IFilterCriteria> filters)
        {
            var instance = Create(activity, settings);
            var request = new ActivityRequest(inputs, filters);
            var response = new ActivityResponse(request.Filters);
            Fill(instance, inputs);
            try
            {
                if (instance is IActivity imperative)
                    imperative.Execute(request, response);
                else
                    activity.GetMethods().Single(m => m.GetCustomAttribute<ActivityMethodAttribute>() != null).Invoke(instance, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            PublishDeclared(instance, response);
            return response;
        }

        /// <summary>Publishes the [ActivityOutput] properties after the run; collections of [ActivityData] become filtered items.</summary>
        private static void PublishDeclared(object instance, ActivityResponse response)
        {
            foreach (var property in instance.GetType().GetProperties())
            {
                var output = property.GetCustomAttribute<ActivityOutputAttribute>();
                if (output == null) continue;
                var value = property.GetValue(instance);
                var data = ItemType(property.PropertyType);
                if (data == null) response.Publish(output.Name ?? property.Name, value);
                else if (value is IEnumerable items && !(value is string)) response.WithFiltering().PublishRange(items);
                else if (value != null) response.WithFiltering().Publish(value);
            }
        }
    }
}
