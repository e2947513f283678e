/*
 * Contract for a dialog that is decorated from a layout string, displayed with a submit callback,
 * told the outcome of an asynchronous submit, and given item callback listeners.
 */
using System.Windows.Forms;
using UIBuilder.Internal;

namespace UIBuilder
{	
	public interface IFlexibleDialog
	{
        DialogResult DisplayDialog(ISubmitCallback submitCallback, bool autoSubmit);
        void DecorateDialog(string layout);
        void AsyncSubmitCompleted(bool canClose, string errorMsg);
        void RegisterCallbackListener(IFlexItemCallback callback);
        void UnregisterCallbackListener(IFlexItemCallback callback);
	}
}
