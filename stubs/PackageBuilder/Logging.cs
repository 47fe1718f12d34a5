// Stand-in for NI Package Builder (the host program): the log, its messages and their codes.
// The logger keeps every message it is given, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.ErrorCodes;

namespace NationalInstruments.PackageBuilder.ErrorCodes
{
    /// <summary>
    /// The codes of the messages that the host logs for the plugin.
    /// </summary>
    public enum MessageCode
    {
        ProjectLinksDetected,
        LabVIEWNXGProjectMissingFiles,
        LabVIEWNXGProjectFailedToLoad,
        CannotConnectToLabVIEWNXG,
        LabVIEWNXGNotInstalled,
        ProjectConfiguredToPublishMissing,
        ProjectConfiguredToPublishAmbiguous,
        ExamplePublishingIsNotAvailableForTheTargetedVersionOfLabVIEWNXG,
        LabVIEWNXGNotInstalledForAddonVersion,
        Error
    }
}

namespace NationalInstruments.PackageBuilder
{
    /// <summary>
    /// The operation that a message is logged in.
    /// </summary>
    public enum Operation
    {
        None,
        Discovery,
        BuildPackage,
        PublishExamples
    }

    /// <summary>
    /// How long a message is shown.
    /// </summary>
    public enum Duration
    {
        NotApplicable,
        Normal,
        Transient
    }
}

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// What a logged message is: its code and its text, with placeholders for the message's arguments.
    /// </summary>
    public sealed class MessageMetadata
    {
        public static readonly MessageMetadata ProjectLinksDetected = new MessageMetadata(MessageCode.ProjectLinksDetected, "The distribution contains files that LabVIEW NXG projects link from outside their project folder.");
        public static readonly MessageMetadata LabVIEWNXGProjectMissingFiles = new MessageMetadata(MessageCode.LabVIEWNXGProjectMissingFiles, "Files of a LabVIEW NXG project are missing from the distribution.");
        public static readonly MessageMetadata LabVIEWNXGProjectFailedToLoad = new MessageMetadata(MessageCode.LabVIEWNXGProjectFailedToLoad, "LabVIEW NXG {0} could not load the project.");
        public static readonly MessageMetadata CannotConnectToLabVIEWNXG = new MessageMetadata(MessageCode.CannotConnectToLabVIEWNXG, "Cannot connect to LabVIEW NXG.");
        public static readonly MessageMetadata LabVIEWNXGNotInstalled = new MessageMetadata(MessageCode.LabVIEWNXGNotInstalled, "LabVIEW NXG is not installed.");
        public static readonly MessageMetadata ProjectConfiguredToPublishMissing = new MessageMetadata(MessageCode.ProjectConfiguredToPublishMissing, "Projects configured to be published are missing from the distribution.");
        public static readonly MessageMetadata ProjectConfiguredToPublishAmbiguous = new MessageMetadata(MessageCode.ProjectConfiguredToPublishAmbiguous, "Projects configured to be published match more than one item of the distribution.");
        public static readonly MessageMetadata ExamplePublishingIsNotAvailableForTheTargetedVersionOfLabVIEWNXG = new MessageMetadata(MessageCode.ExamplePublishingIsNotAvailableForTheTargetedVersionOfLabVIEWNXG, "Example publishing is not available for LabVIEW NXG {0}.");
        public static readonly MessageMetadata LabVIEWNXGNotInstalledForAddonVersion = new MessageMetadata(MessageCode.LabVIEWNXGNotInstalledForAddonVersion, "LabVIEW NXG {0} is not installed.");
        public static readonly MessageMetadata Error = new MessageMetadata(MessageCode.Error, "{0}");

        private MessageMetadata(MessageCode code, string text)
        {
            Code = code;
            Text = text;
        }

        public MessageCode Code { get; }

        public string Text { get; }
    }

    /// <summary>
    /// The details listed under a message.
    /// </summary>
    public sealed class LogDetails
    {
        private LogDetails(IReadOnlyList<string> items, bool indented)
        {
            Items = items;
            Indented = indented;
        }

        public IReadOnlyList<string> Items { get; }

        public bool Indented { get; }

        public static LogDetails CreateList(IEnumerable<string> items, bool indented) => new LogDetails(items.ToList(), indented);
    }

    /// <summary>
    /// An entry of the build summary.
    /// </summary>
    public sealed class LogEntryPayload
    {
    }

    public interface ILogger
    {
        void LogMessage(MessageMetadata metadata, Operation operation, Duration duration, Exception exception = null, object[] messageArguments = null, LogDetails details = null);

        void LogUserMessageForException(MessageMetadata metadata, Operation operation, Duration duration, Exception exception, string itemName, object[] messageArguments);

        void Error(string message, Operation operation, Duration duration, int code, string source, LogDetails details, Exception exception);
    }

    /// <summary>
    /// A message given to the <see cref="Logger"/>.
    /// </summary>
    public sealed class LoggedMessage
    {
        public LoggedMessage(MessageMetadata metadata, Operation operation, string text, Exception exception, LogDetails details)
        {
            Metadata = metadata;
            Operation = operation;
            Text = text;
            Exception = exception;
            Details = details;
        }

        public MessageMetadata Metadata { get; }

        public Operation Operation { get; }

        public string Text { get; }

        public Exception Exception { get; }

        public LogDetails Details { get; }
    }

    /// <summary>
    /// Keeps the messages it is given.
    /// </summary>
    public sealed class Logger : ILogger
    {
        private readonly List<LoggedMessage> _messages = new List<LoggedMessage>();

        public IReadOnlyList<LoggedMessage> Messages => _messages;

        public void LogMessage(MessageMetadata metadata, Operation operation, Duration duration, Exception exception = null, object[] messageArguments = null, LogDetails details = null)
        {
            _messages.Add(new LoggedMessage(metadata, operation, metadata.Text.FormatUserText(messageArguments ?? new object[0]), exception, details));
        }

        public void LogUserMessageForException(MessageMetadata metadata, Operation operation, Duration duration, Exception exception, string itemName, object[] messageArguments)
        {
            var text = $"{itemName}: {metadata.Text.FormatUserText(messageArguments ?? new object[0])}";
            _messages.Add(new LoggedMessage(metadata, operation, text, exception, null));
        }

        public void Error(string message, Operation operation, Duration duration, int code, string source, LogDetails details, Exception exception)
        {
            _messages.Add(new LoggedMessage(MessageMetadata.Error, operation, message, exception, details));
        }
    }

    /// <summary>
    /// An exception that has already been reported to the user; it stops the operation.
    /// </summary>
    public class HandledException : Exception
    {
        public HandledException(string message)
            : base(message)
        {
        }
    }
}
