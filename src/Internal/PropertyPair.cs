/*
 * Immutable IPropertyPair: the tag and value are fixed in the constructor, stored as given (null
 * included) and exposed through read-only getters.
 */
namespace UIBuilder.Internal
{
    public class PropertyPair : IPropertyPair
    {
        private string m_Tag = null;
        private string m_Value = null;

        public PropertyPair(string tag, string value)
        {
            m_Tag = tag;
            m_Value = value;
        }

        public string Tag
        {
            get { return this.m_Tag; }
        }

        public string Value
        {
            get { return this.m_Value; }
        }       
    }
}
