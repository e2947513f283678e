/*
 * Combo box description that adds the array of choice strings to the base widget data; the array
 * reference is stored as passed.
 */
using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	public class ComboBox : BaseWidget
	{
        private string[] m_Choices;

        public string[] Choices
        {
            get {return m_Choices;}
        }

        public ComboBox(string text, Point location, Size size, int tabOrder, object tag, bool callBack, EnableConditionClass enableCondition, string[] choices) : base(text, location, size, tabOrder, tag, callBack, enableCondition)
		{
            m_Choices = choices;
		}
	}
}
