/*
 * File-browse widget description that adds the open-file dialog filter string and filter index to
 * the base widget data. The parser supplies an all-files filter and index 0 when the layout gives
 * no filter.
 */
using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	public class FileBrowse : BaseWidget
	{
        private string m_Filter;
        private int m_FilterIndex;

        public string Filter
        {
            get {return m_Filter;}
        }

        public int FilterIndex
        {
            get {return m_FilterIndex;}
        }

        public FileBrowse(string text, Point location, Size size, int tabOrder, object tag, bool callBack, EnableConditionClass enableCondition, string filter, int filterIndex) : base(text, location, size, tabOrder, tag, callBack, enableCondition)
		{
            m_Filter = filter;
            m_FilterIndex = filterIndex;       
        }
	}
}
