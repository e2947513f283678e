/*
 * Static label description; it only forwards its arguments to BaseWidget and adds no fields of its
 * own.
 */
using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	public class Label : BaseWidget
	{
        public Label(string text, Point location, Size size, int tabOrder, object tag, bool callBack, EnableConditionClass enableCondition) : base(text, location, size, tabOrder, tag, callBack, enableCondition)
		{
		}
	}
}
