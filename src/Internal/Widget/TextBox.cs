/*
 * Text box description that adds a read-only flag to the base widget data; the parser sets it from
 * the readonly attribute and defaults it to false.
 */
using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	public class TextBox : BaseWidget
	{
        private bool m_Readonly;

        public bool Readonly
        {
            get {return m_Readonly;}
        }
        public TextBox(string text, Point location, Size size, int tabOrder, object tag, bool callBack, EnableConditionClass enableCondition, bool readOnly) : base(text, location, size, tabOrder, tag, callBack, enableCondition)
		{
            m_Readonly = readOnly;
        }
	}
}
