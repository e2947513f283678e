/*
 * Data-only description of one parsed widget: text, location, size, tab order, tag, callback flag
 * and enable condition, all set by the constructor and exposed read-only. Subclasses add fields
 * for their own widget type, and EnableConditionClass pairs a tag with a list of values.
 */
using System.Windows.Forms;
using System.Drawing;

namespace UIBuilder.Internal.Widget
{
	public class BaseWidget
	{
        private EnableConditionClass m_EnableCondition;
        /// <summary>
        /// Typed object, but the parser always stores a string here: the tag attribute or noTag.
        /// </summary>
        private object m_Tag;
        private bool m_Callback;
        private string m_Text;
        private Size m_Size;
        private Point m_Location;
        private int m_TabOrder;

        public EnableConditionClass EnableCondition
        {
            get {return m_EnableCondition;}
        }

        public object Tag
        {
            get {return m_Tag;}
        }

        public bool Callback
        {
            get {return m_Callback;}
        }

        public string Text
        {
           get {return m_Text;}
        }

        public Size Size
        {
           get {return m_Size;}
        }

        public Point Location
        {
            get {return m_Location;}
        }

        public int TabOrder
        {
            get {return m_TabOrder;}
        }

        public BaseWidget(string text, Point location, Size size, int tabOrder, object tag, bool callback, EnableConditionClass enableCondition)
		{
            m_Text = text;
            m_Location = location;
			m_Size = size;
            m_TabOrder = tabOrder;
            m_Tag = tag;
            m_Callback = callback;
            m_EnableCondition = enableCondition;
		}

        /// <summary>
        /// The parameterless constructor leaves Tag empty and Values an empty array; the parser
        /// uses that when no enablecondition can be read.
        /// </summary>
        public class EnableConditionClass
        {
            public string Tag = "";
            public string[] Values = new string[]{};

            public EnableConditionClass(string tag, string[] values)
            {
                Tag = tag;
                Values = values;
            }

            public EnableConditionClass(){}
        }
	}
}
