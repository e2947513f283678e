using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	/// <summary>
	/// Initial checked state and check box alignment. The parser only produces MiddleLeft or
	/// MiddleRight.
	/// </summary>
	public class CheckBox : BaseWidget
	{
        bool m_Checked;
        ContentAlignment m_CheckAlign;

        public bool Checked
        {
            get {return m_Checked;}
        }

        public ContentAlignment Alignment
        {
            get {return m_CheckAlign;}
        }

        public CheckBox(string text, Point location, Size size, int tabOrder, object tag, bool callBack, EnableConditionClass enableCondition, bool isChecked, ContentAlignment checkAlign) : 
            base(text, location, size, tabOrder, tag, callBack, enableCondition)
		{
            m_Checked = isChecked;
            m_CheckAlign = checkAlign;
		}
	}
}
