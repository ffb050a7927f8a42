/*
 * The texts that the form and its views show: read from CT.json beside the program when there is
 * one, else these.
 */
using Sunny.UI;

namespace Obsalin
{
    /// <summary>
    /// Code reads these through the shared BaseConfig&lt;CT&gt;.Current instance, also reached as
    /// CT.Current, so a text changed here changes every place that shows it.
    /// </summary>
    public class CT : BaseConfig<CT>
    {
        public string Category { get; set; } = "Category";
        public string LimitResults { get; set; } = "Limit results";
        public string Data { get; set; } = "Lists";
        public string SaveToList { get; set; } = "Save to list";
        public string Options { get; set; } = "Options";
        public string IsDebug { get; set; } = "Debug";
        public string IsLoadImages { get; set; } = "Load images";
        /// <summary>
        /// BtnProses shows Start while idle (ResetForm) and Stop while a run is going
        /// (UpdateControlState), so its caption reflects the run state.
        /// </summary>
        public string Start { get; set; } = "Start";
        public string Stop { get; set; } = "Stop";
        public string Continue { get; set; } = "Continue";
        public string ExportToExcel { get; set; } = "Export to Excel";
        public string OtherOptions { get; set; } = "Other options";
        public string Actions { get; set; } = "Actions";
        public string ClearCache { get; set; } = "Clear cache";
        public string Test { get; set; } = "Test";
        public string Process { get; set; } = "Process";
        public string Results { get; set; } = "Results";
        public string Logs { get; set; } = "Logs";
        /// <summary>
        /// Logged by InitAdvancedSetting when the form is ready, before any question about an old
        /// session.
        /// </summary>
        public string ReadyToStart { get; set; } = "Ready to start.";
        /// <summary>
        /// Asked when the previous session was left unfinished; a yes restores its logs and
        /// results.
        /// </summary>
        public string SessionNotCompleted { get; set; } = "The last session was not completed. Continue it?";
        /// <summary>
        /// Opens each per-target log line in GetDetail, followed by the counter, the total and the
        /// lead's name.
        /// </summary>
        public string GetDetail { get; set; } = "Reading details";
        /// <summary>
        /// Logged and shown as a warning when automatic login fails; the run then stops with
        /// Continue offered.
        /// </summary>
        public string PleaseLogin { get; set; } = "Please log in to the site first.";
        public string DetailDataNotFound { get; set; } = "The page holds no details.";
        public string LinkToUserNotFound { get; set; } = "No link to the seller was found.";
        /// <summary>
        /// Logged when a user id is already among the results; that target is dropped without a new
        /// row.
        /// </summary>
        public string DuplicateData { get; set; } = "This seller is already in the results.";
        public string UserIdNotFound { get; set; } = "The seller's data was not found.";
        /// <summary>
        /// In GetDetail a fixed token in this text is replaced by ToolName before it is logged and
        /// shown.
        /// </summary>
        public string Completed { get; set; } = "The process is completed.";
        public string Time { get; set; } = "Time";
        public string Message { get; set; } = "Message";
        public string Name { get; set; } = "Name";
        public string Phone { get; set; } = "Phone";
        public string Address { get; set; } = "Address";
        public string City { get; set; } = "City";
        public string State { get; set; } = "State";
        public string Url { get; set; } = "Page";
    }
}
