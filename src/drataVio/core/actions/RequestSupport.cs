/*
 * Files a support request through "requestSupport" with email, category, subcategory and message.
 */
namespace drataVio.core.actions {
    public sealed class RequestSupport : AbstractUpdate<DefaultResult> {
        public RequestSupport(string email, string category, string subcategory, string message) :
			base("requestSupport") { 
			AddField("email", email);
			AddField("message", message);
			AddField("category", category);
			AddField("subcategory", subcategory);
        }

        /// <summary>
        /// After the server accepts the request, hides the open window and shows a localized
        /// confirmation dialog.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            prefabs.Window.Hide(true);
            Dialog.Show(models.Models.i18n.Get("support.page.ticket.title"), models.Models.i18n.Get("support.page.ticket.sent"));
        }
    }
}
