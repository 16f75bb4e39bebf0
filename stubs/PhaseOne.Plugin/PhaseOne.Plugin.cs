// Stand-in for Capture One's plug-in SDK (PhaseOne.Plugin), which no registry serves:
// only the types and members that FenteLix.cs uses, written from its calls.
using System;
using System.Collections.Generic;

namespace PhaseOne.Plugin
{
    public interface IOpenWithPlugin
    {
        IEnumerable<PluginAction> GetOpenWithActions(IDictionary<string, int> argInfo, OpenWithPluginRole argRole);
        PluginActionOpenWithResult StartOpenWithTask(FileHandlingPluginTask argTask, ReportProgress argProgress);
    }

    public interface IFileHandlingPlugin
    {
        IEnumerable<FileHandlingPluginTask> GetTasks(PluginAction argPluginAction, IEnumerable<string> argFiles);
    }

    public interface ISettingsPlugin
    {
        IEnumerable<ElementsGroup> GetSettings();
        bool UpdateSettings(string argKey, object argValue);
        bool HandleEvent(SettingsEvent argSettingsEvent, Item argItem);
    }

    public interface IActionSettings
    {
        IEnumerable<ElementsGroup> GetSettings(PluginAction argAction, IDictionary<string, object> argCurrentValues);
        bool UpdateSettings(PluginAction argAction, IDictionary<string, object> argCurrentValues, string argUpdatedKey, object argUpdatedValue);
        ValidationResult ValidateSettings(PluginAction argAction, IDictionary<string, object> argSettings);
    }

    public interface IVariantProcessing
    {
        IDictionary<string, object> GetProcessingSettingsForAction(PluginAction argAction);
        ProcessingSettingsVisibility GetProcessingSettingsVisibilityForAction(PluginAction argAction);
    }

    public abstract class Element
    {
    }

    public abstract class Item : Element
    {
        protected Item(string id, string title)
        {
            Id = id;
            Title = title;
        }

        public string Id { get; }
        public string Title { get; }
    }

    public class LabelItem : Item
    {
        public LabelItem(string id, string title) : base(id, title) { }
        public string Value { get; set; }
    }

    public class ButtonItem : Item
    {
        public ButtonItem(string id, string title) : base(id, title) { }
    }

    public class ListOption : Item
    {
        public ListOption(string id, string title) : base(id, title) { }
    }

    public class ListItem : Item
    {
        public ListItem(string id, string title, ListOption[] options) : base(id, title)
        {
            Options = options;
        }

        public ListOption[] Options { get; }
        public ListOption Value { get; set; }
    }

    public class BoolItem : Item
    {
        public BoolItem(string id, string title, bool isChecked) : base(id, title)
        {
            IsChecked = isChecked;
        }

        public bool IsChecked { get; }
    }

    public class ElementsGroup
    {
        public ElementsGroup(string tag, string title, params Element[] elements)
        {
            Tag = tag;
            Title = title;
            Elements = elements;
        }

        public string Tag { get; }
        public string Title { get; }
        public Element[] Elements { get; }
    }

    public enum SettingsEvent
    {
        Click,
    }

    public class ValidationResult
    {
        public ValidationResult(IDictionary<string, string> errorMessages = null)
        {
            ErrorMessages = errorMessages ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> ErrorMessages { get; }
    }

    public class PluginException : Exception
    {
        public PluginException(string message) : base(message) { }
    }

    public class PluginAction
    {
        public PluginAction(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public class FileHandlingPluginTask
    {
        public FileHandlingPluginTask(Guid id, PluginAction action, string[] files)
        {
            Id = id;
            Action = action;
            Files = files;
        }

        public Guid Id { get; }
        public PluginAction Action { get; }
        public string[] Files { get; }
    }

    public enum ProcessingSettingsVisibility
    {
        Hide,
    }

    // Only named in the signatures of FenteLix's open-with methods, which throw NotSupportedException.
    public enum OpenWithPluginRole
    {
    }

    public class PluginActionOpenWithResult
    {
    }

    public delegate void ReportProgress(double argProgress);
}

namespace PhaseOne.Plugin.ProcessSettings
{
    public enum COProcessFileFormat
    {
        JPEG,
        RAW,
    }

    public enum COProcessMetadataIncludeKeywords
    {
        WhenCaptionNotSet,
    }

    public enum COProcessScaleMethod
    {
        LongEdge,
    }

    public enum COProcessSizeUnit
    {
        Percent,
    }
}
