// Plain stand-in of the CAD host's API (plug-in base and attributes), written from the plug-in's calls.
using System;
using System.Collections.Generic;

namespace Tekla.Structures.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        public PluginAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginUserInterfaceAttribute : Attribute
    {
        public PluginUserInterfaceAttribute(string description) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StructuresFieldAttribute : Attribute
    {
        public StructuresFieldAttribute(string attributeName) { AttributeName = attributeName; }

        public string AttributeName { get; }
    }

    public abstract class PluginBase
    {
        public class InputDefinition
        {
            private readonly object input;

            public InputDefinition(Identifier id) { input = id; }

            public object GetInput() { return input; }
        }

        public abstract List<InputDefinition> DefineInput();

        public abstract bool Run(List<InputDefinition> Input);

        // A field the dialog left unset holds int.MinValue (int and double fields) or an empty (or no) string.
        public bool IsDefaultValue(int value) { return value == int.MinValue; }

        public bool IsDefaultValue(double value) { return value == int.MinValue; }

        public bool IsDefaultValue(string value) { return string.IsNullOrEmpty(value); }
    }
}
