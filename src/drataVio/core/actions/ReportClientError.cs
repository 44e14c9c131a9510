/*
 * Sends each log entry as its own field through "reportClientError", using the entry's key as the
 * field name.
 */
using System.Text;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class ReportClientError : AbstractUpdate<DefaultResult> {
        public ReportClientError(Dictionary<string, string> log) :
            base("reportClientError") {
            foreach (var kvp in log) {
                // Values longer than 1024 characters go as UTF-8 binary data; a value of exactly
                // 1024 still goes as a plain field.
                if (kvp.Value.Length > 1024) {
                    AddBinaryData(kvp.Key, Encoding.UTF8.GetBytes(kvp.Value));
                } else {
                    AddField(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
