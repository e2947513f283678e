/*
 * Runs a layout file as a dialog from the command line, with Program answering both the item
 * callbacks and the submit callback. Main registers the listener before DecorateDialog, so
 * callback widgets are filled while the layout is built. DisplayDialog then either shows the form,
 * or submits at once when the second argument is "auto", and the resulting DialogResult is
 * printed.
 */
using System;
using System.Windows.Forms;
using UIBuilder;

namespace Example
{
	/// <summary>
	/// A caller of UIBuilder: answers the layout's callback widgets and prints what is submitted.
	/// Usage: Example.exe layout.xml [auto]
	/// </summary>
	public class Program : IFlexItemCallback, ISubmitCallback
	{
        /// <summary>
        /// Kept so SubmitChanges can report a refusal back to the dialog it answers.
        /// </summary>
        private IFlexibleDialog m_Dialog;

        public string[] GetStringListItem(object tag, ref int selectedIndex)
        {
            // Index 1 of the returned list preselects "Medium".
            selectedIndex = 1;
            return new string[] {"Small", "Medium", "Large"};
        }

        public string GetStringItem(object tag)
        {
            return tag.Equals("user") ? Environment.UserName : "";
        }

        public bool GetCheckState(object tag)
        {
            return true;
        }

        public bool SubmitChanges(IPropertyPair[] items)
        {
            foreach (IPropertyPair pair in items)
            {
                // Validation is its own first pass, so a refused submit prints nothing at all.
                if (pair.Tag == "name" && pair.Value == "")
                {
                    m_Dialog.AsyncSubmitCompleted(false, "Name is required.");
                    return false;
                }
            }
            foreach (IPropertyPair pair in items)
            {
                Console.WriteLine(pair.Tag + "=" + pair.Value);
            }
            return true;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Program program = new Program();
            program.m_Dialog = UIBuilderLib.CreateDialog();
            program.m_Dialog.RegisterCallbackListener(program);
            program.m_Dialog.DecorateDialog(args[0]);
            bool autoSubmit = args.Length > 1 && args[1] == "auto";
            DialogResult result = program.m_Dialog.DisplayDialog(program, autoSubmit);
            Console.WriteLine(result);
        }
	}
}
