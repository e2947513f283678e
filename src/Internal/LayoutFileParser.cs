/*
 * Reads an XML dialog layout and turns it into widget descriptions for building a dialog. The
 * constructor loads the file once and caches the dialog element and its widgets child. Each getter
 * then reads either the dialog element's attributes (debug, name, width, height) or one widget
 * kind from widgets, and returns new objects. Every value is read separately and falls back to a
 * default when it is missing or cannot be parsed, so one bad field leaves the others intact. A
 * load failure in the constructor makes every later getter throw; a missing file instead yields
 * defaults and empty arrays.
 */
using System;
using System.Xml;
using System.Drawing;
using UIBuilder.Internal.Widget;

namespace UIBuilder.Internal
{
	/// <summary>
	/// The getters share no state beyond the cached nodes, so they can be called in any order and
	/// repeatedly; each call builds a fresh array in document order.
	/// </summary>
	public class LayoutFileParser
	{
        /// <summary>
        /// Cleared only by the constructor's catch; ValidateFileHandle checks it at the start of
        /// every getter.
        /// </summary>
        private bool m_CanRead = true;
        private XmlDocument m_LayoutDoc = new XmlDocument();
        /// <summary>
        /// Stays null when the file does not exist; getters then hit a NullReferenceException
        /// inside their try and return their defaults.
        /// </summary>
        private XmlNode m_DialogNode = null;
        /// <summary>
        /// Null when dialog has no widgets child, which makes every widget getter return an empty
        /// array.
        /// </summary>
        private XmlNode m_WidgetsNode = null;
        public LayoutFileParser(string layoutFile)
        {
            try
            {
                // A missing file is not treated as an error: m_CanRead stays true and both cached
                // nodes stay null.
                if (System.IO.File.Exists(layoutFile))
                {
                    // With no resolver, Load does not fetch external DTDs or entities referenced
                    // by the layout.
                    m_LayoutDoc.XmlResolver = null;
                    m_LayoutDoc.Load(layoutFile);
                    // Indexing by name returns the first child element called dialog. When the
                    // root element has another name, AppendChild tries to add a second root
                    // element, which XmlDocument refuses with an exception, so the constructor
                    // ends in the catch.
                    if (m_LayoutDoc["dialog"] == null)
                    {
                        m_DialogNode = m_LayoutDoc.AppendChild(m_LayoutDoc.CreateNode(XmlNodeType.Element, "dialog", ""));
                    }
                    else
                    {
                        // The dialog element is cached here; all the dialog attribute getters read
                        // from it.
                        m_DialogNode = m_LayoutDoc["dialog"];
                    }
                    // Relative XPath, so only a direct widgets child of dialog is found.
                    m_WidgetsNode = m_DialogNode.SelectSingleNode("widgets");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser ~ctor exception: " + ex.Message);
                // From here on every public getter throws instead of returning defaults.
                m_CanRead = false;
            }
        }
        /// <summary>
        /// Guard shared by every public getter; it reports only load failures, not a missing file
        /// or a missing widgets node.
        /// </summary>
        private void ValidateFileHandle()
        {
            // Called before each getter's try block, so this exception reaches the caller instead
            // of being logged and swallowed.
            if (!m_CanRead)
            {
                throw new Exception("Layout file exception. Invalid xml file schema.");
            }
        }
        /// <summary>
        /// Reads the dialog element's debug attribute; a missing attribute gives false.
        /// </summary>
        public bool IsDebugging()
        {
            ValidateFileHandle();
            try
            {
                XmlAttribute isDebugging = m_DialogNode.Attributes["debug"];
                if (isDebugging != null)
                {
                    // bool.Parse accepts true or false in any letter case; any other text throws,
                    // is logged and yields false.
                    return bool.Parse(isDebugging.Value);
                }
            }
            catch (Exception ex)
            {
                // Logged through Trace and swallowed, so the caller only sees the default.
                System.Diagnostics.Trace.WriteLine("LayoutFileParser IsDebugging exception: " + ex.Message);
            }
            return false;
        }
        public string GetWindowTitle()
        {
            ValidateFileHandle();
            try
            {
                XmlAttribute name = m_DialogNode.Attributes["name"];
                if (name != null)
                {
                    // The name attribute text is returned unchanged; a missing attribute or a
                    // failure falls through to the placeholder title.
                    return name.Value;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetWindowTitle exception: " + ex.Message);                
            }
            return "Invalid Window Title";
        }
        /// <summary>
        /// Dialog size in pixels, taken from the width and height attributes of the dialog element.
        /// </summary>
        public Size GetDialogSize()
        {
            ValidateFileHandle();
            try
            {
                XmlAttribute width = m_DialogNode.Attributes["width"];
                XmlAttribute height = m_DialogNode.Attributes["height"];
                if (width != null && height != null)
                {
                    // Both attributes must be present and integers: width 600 and height 450 give
                    // 600x450, while a missing height or a width of abc falls back to 500x400.
                    return new Size(int.Parse(width.Value), int.Parse(height.Value));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetDialogSize exception: " + ex.Message);
            }
            return new Size(500, 400);
        }
        /// <summary>
        /// Builds one Label per label element; labels take only text, position, size, tab order and
        /// tag.
        /// </summary>
        public Label[] GetLabels()
        {
            ValidateFileHandle();
            try
            {
                // Only label elements directly under widgets are selected, in document order, and
                // the array index follows that order.
                XmlNodeList widgetList = m_WidgetsNode.SelectNodes("label");
                Label[] labelList = new Label[widgetList.Count];

                for (int i = 0; i < widgetList.Count; i++)
                {
                    XmlNode widgetNode = widgetList.Item(i);

                    // Get the text attribute
                    string text = "Invalid Label Text";
                    try
                    {
                        // SelectSingleNode returns null for a missing text child, so InnerText
                        // throws and the placeholder text is kept.
                        text = widgetNode.SelectSingleNode("text").InnerText;
                    }
                    catch
                    { }

                    // Get the left attribute
                    int left = 0;
                    try
                    {
                        // Each field has its own try, so a missing or non-numeric value such as a
                        // left element holding 10px falls back to 0 without affecting the other
                        // fields.
                        left = int.Parse(widgetNode.SelectSingleNode("left").InnerText);
                    }
                    catch
                    {}

                    // Get the top attribute
                    int top = 0;
                    try
                    {
                        top = int.Parse(widgetNode.SelectSingleNode("top").InnerText);
                    }
                    catch
                    {}

                    // Get the width attribute
                    int width = 0;
                    try
                    {
                        width = int.Parse(widgetNode.SelectSingleNode("width").InnerText);
                    }
                    catch
                    {}

                    // Get the height attribute
                    int height = 0;
                    try
                    {
                        // A width or height that is not given stays 0 and is passed on unchanged;
                        // nothing enforces a minimum size.
                        height = int.Parse(widgetNode.SelectSingleNode("height").InnerText);
                    }
                    catch
                    {}

                    // Get the taborder attribute
                    int taborder = 0;
                    try
                    {
                        // Unlike the position fields, tab order comes from an attribute of the
                        // widget element, not a child element; a missing attribute makes the
                        // indexer return null and the default 0 stays.
                        taborder = int.Parse(widgetNode.Attributes["taborder"].Value);
                    }
                    catch
                    {}

                    // Get the tag attribute
                    object tag = "noTag";
                    try
                    {
                        // The tag is stored as the attribute string; every widget without one gets
                        // the same noTag string, and the parser does not check that tags are
                        // unique.
                        tag = widgetNode.Attributes["tag"].Value;
                    }
                    catch
                    { }

                    // Crate the control
                    labelList[i] = new Label(text, new Point(left, top), new Size(width, height), taborder, tag, false, new BaseWidget.EnableConditionClass());                   
                }

                // Every label is built with callback false and an empty enable condition, whatever
                // attributes its element carries.
                return labelList;
            }
            catch(Exception ex)
            {
                // Reached only for failures outside the per-field tries, such as a null
                // m_WidgetsNode; all labels are then dropped.
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetLabels exception: " + ex.Message);
            }
            // Empty rather than null, so callers can loop over the result without a null check.
            return new Label[]{};
        }

        /// <summary>
        /// Builds one TextBox per textbox element, reading the common fields plus readonly,
        /// callback and enablecondition.
        /// </summary>
        public TextBox[] GetTextBoxes()
        {
            ValidateFileHandle();
            try
            {
                XmlNodeList widgetList = m_WidgetsNode.SelectNodes("textbox");
                TextBox[] textBoxArray = new TextBox[widgetList.Count];

                for (int i = 0; i < widgetList.Count; i++)
                {
                    XmlNode widgetNode = widgetList.Item(i);

                    // Get the text attribute
                    string text = "";
                    try
                    {
                        // Text boxes default to empty text, unlike labels and check boxes, which
                        // get a placeholder.
                        text = widgetNode.SelectSingleNode("text").InnerText;
                    }
                    catch
                    { }

                    // Get the left attribute
                    int left = 0;
                    try
                    {
                        left = int.Parse(widgetNode.SelectSingleNode("left").InnerText);
                    }
                    catch
                    {}

                    // Get the top attribute
                    int top = 0;
                    try
                    {
                        top = int.Parse(widgetNode.SelectSingleNode("top").InnerText);
                    }
                    catch
                    {}

                    // Get the width attribute
                    int width = 0;
                    try
                    {
                        width = int.Parse(widgetNode.SelectSingleNode("width").InnerText);
                    }
                    catch
                    {}

                    // Get the height attribute
                    int height = 0;
                    try
                    {
                        height = int.Parse(widgetNode.SelectSingleNode("height").InnerText);
                    }
                    catch
                    {}

                    // Get the taborder attribute
                    int taborder = 0;
                    try
                    {
                        taborder = int.Parse(widgetNode.Attributes["taborder"].Value);
                    }
                    catch
                    {}

                    // Get the readonly attrbiute
                    bool isReadonly = false;
                    try
                    {
                        // readonly, callback and tag are attributes of the widget element;
                        // anything bool.Parse rejects leaves false.
                        isReadonly = bool.Parse(widgetNode.Attributes["readonly"].Value);
                    }
                    catch
                    {}

                    // Get the tag attribute
                    object tag = "noTag";
                    try
                    {
                        tag = widgetNode.Attributes["tag"].Value;
                    }
                    catch
                    { }

                    // Get the callbackattribute
                    bool callback = false;
                    try
                    {
                        // callback stays false when the attribute is missing or is not a boolean.
                        callback = bool.Parse(widgetNode.Attributes["callback"].Value);
                    }
                    catch
                    { }

                    // Get the enablecondition node
                    BaseWidget.EnableConditionClass enableCondition = new BaseWidget.EnableConditionClass();
                    try
                    {
                        // For example, an enablecondition element with tag mode and value children
                        // a and b becomes Tag mode with Values a and b. A missing element throws
                        // at SelectNodes and a missing tag attribute throws at the constructor
                        // call, so either case keeps the empty default condition and discards any
                        // values read.
                        XmlNode enableConditionNode = widgetNode.SelectSingleNode("enablecondition");
                        XmlNodeList valueNodeList = enableConditionNode.SelectNodes("value");
                        string[] valuesList = new string[valueNodeList.Count];
                        for (int j = 0; j < valueNodeList.Count; j++)
                        {
                            valuesList[j] = valueNodeList[j].InnerText;
                        }
                        enableCondition = new BaseWidget.EnableConditionClass(enableConditionNode.Attributes["tag"].Value, valuesList);
                    }
                    catch
                    {}

                    // Crate the control
                    textBoxArray[i] = new TextBox(text, new Point(left, top), new Size(width, height), taborder, tag, callback, enableCondition, isReadonly);                   
                }

                // The array length equals the number of textbox elements, and every iteration
                // fills its slot, so no entry is null.
                return textBoxArray;
            }
            catch(Exception ex)
            {
                // A failure here, such as a null m_WidgetsNode, discards every text box parsed so
                // far.
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetTextBoxes exception: " + ex.Message);
            }
            return new TextBox[]{};
        }

        /// <summary>
        /// Builds one ComboBox per combobox element, adding a choices list to the common fields.
        /// </summary>
        public ComboBox[] GetComboBoxes()
        {
            ValidateFileHandle();
            try
            {
                XmlNodeList widgetList = m_WidgetsNode.SelectNodes("combobox");
                ComboBox[] comboBoxArray = new ComboBox[widgetList.Count];

                for (int i = 0; i < widgetList.Count; i++)
                {
                    XmlNode widgetNode = widgetList.Item(i);

                    // Get the text attribute
                    string text = "";
                    try
                    {
                        // The text is the initial combo box text; it is not checked against the
                        // choices list.
                        text = widgetNode.SelectSingleNode("text").InnerText;
                    }
                    catch
                    { }

                    // Get the left attribute
                    int left = 0;
                    try
                    {
                        left = int.Parse(widgetNode.SelectSingleNode("left").InnerText);
                    }
                    catch
                    {}

                    // Get the top attribute
                    int top = 0;
                    try
                    {
                        top = int.Parse(widgetNode.SelectSingleNode("top").InnerText);
                    }
                    catch
                    {}

                    // Get the width attribute
                    int width = 0;
                    try
                    {
                        width = int.Parse(widgetNode.SelectSingleNode("width").InnerText);
                    }
                    catch
                    {}

                    // Get the height attribute
                    int height = 0;
                    try
                    {
                        height = int.Parse(widgetNode.SelectSingleNode("height").InnerText);
                    }
                    catch
                    {}

                    // Get the taborder attribute
                    int taborder = 0;
                    try
                    {
                        taborder = int.Parse(widgetNode.Attributes["taborder"].Value);
                    }
                    catch
                    {}

                    // Get the readonly attrbiute
                    bool isReadonly = false;
                    try
                    {
                        isReadonly = bool.Parse(widgetNode.Attributes["readonly"].Value);
                    }
                    catch
                    {}

                    // Get the tag attribute
                    object tag = "noTag";
                    try
                    {
                        tag = widgetNode.Attributes["tag"].Value;
                    }
                    catch
                    { }

                    // Get the callbackattribute
                    bool callback = false;
                    try
                    {
                        callback = bool.Parse(widgetNode.Attributes["callback"].Value);
                    }
                    catch
                    { }

                    // Get the enablecondition node
                    BaseWidget.EnableConditionClass enableCondition = new BaseWidget.EnableConditionClass();
                    try
                    {
                        // Same enablecondition parsing as for text boxes.
                        XmlNode enableConditionNode = widgetNode.SelectSingleNode("enablecondition");
                        XmlNodeList valueNodeList = enableConditionNode.SelectNodes("value");
                        string[] valuesList = new string[valueNodeList.Count];
                        for (int j = 0; j < valueNodeList.Count; j++)
                        {
                            valuesList[j] = valueNodeList[j].InnerText;
                        }
                        enableCondition = new BaseWidget.EnableConditionClass(enableConditionNode.Attributes["tag"].Value, valuesList);
                    }
                    catch
                    {}

                   // Get the choices node
                    string[] choicesList = new string[]{};
                    try
                    {
                        // For example, a choices element with item children Red and Blue gives the
                        // array Red, Blue; with no choices child the SelectNodes call throws and
                        // the empty array set above is kept. Children other than item are ignored.
                        XmlNode choiceListNode = widgetNode.SelectSingleNode("choices");
                        XmlNodeList choiceNodeList = choiceListNode.SelectNodes("item");
                        choicesList = new string[choiceNodeList.Count];
                        for (int j = 0; j < choiceNodeList.Count; j++)
                        {
                            choicesList[j] = choiceNodeList[j].InnerText;
                        }
                        
                    }
                    catch
                    {}                   

                    // Create the control
                    comboBoxArray[i] = new ComboBox(text, new Point(left, top), new Size(width, height), taborder, tag, callback, enableCondition, choicesList);                   
                }

                // Same all-or-nothing fallback as the other widget getters.
                return comboBoxArray;
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetComboBoxes exception: " + ex.Message);
            }
            return new ComboBox[]{};
        }

        /// <summary>
        /// Builds one CheckBox per checkbox element, adding the checked state and check alignment
        /// to the common fields.
        /// </summary>
        public CheckBox[] GetCheckBoxes()
        {
            ValidateFileHandle();
            try
            {
                XmlNodeList widgetList = m_WidgetsNode.SelectNodes("checkbox");
                CheckBox[] checkBoxArray = new CheckBox[widgetList.Count];

                for (int i = 0; i < widgetList.Count; i++)
                {
                    XmlNode widgetNode = widgetList.Item(i);

                    // Get the text attribute
                    string text = "Invalid Checkbox Text";
                    try
                    {
                        text = widgetNode.SelectSingleNode("text").InnerText;
                    }
                    catch
                    { }

                    // Get the left attribute
                    int left = 0;
                    try
                    {
                        left = int.Parse(widgetNode.SelectSingleNode("left").InnerText);
                    }
                    catch
                    {}

                    // Get the top attribute
                    int top = 0;
                    try
                    {
                        top = int.Parse(widgetNode.SelectSingleNode("top").InnerText);
                    }
                    catch
                    {}

                    // Get the width attribute
                    int width = 0;
                    try
                    {
                        width = int.Parse(widgetNode.SelectSingleNode("width").InnerText);
                    }
                    catch
                    {}

                    // Get the height attribute
                    int height = 0;
                    try
                    {
                        height = int.Parse(widgetNode.SelectSingleNode("height").InnerText);
                    }
                    catch
                    {}

                    // Get the taborder attribute
                    int taborder = 0;
                    try
                    {
                        taborder = int.Parse(widgetNode.Attributes["taborder"].Value);
                    }
                    catch
                    {}

                    // Get the tag attribute
                    object tag = "noTag";
                    try
                    {
                        tag = widgetNode.Attributes["tag"].Value;
                    }
                    catch
                    { }

                    // Get the callbackattribute
                    bool callback = false;
                    try
                    {
                        callback = bool.Parse(widgetNode.Attributes["callback"].Value);
                    }
                    catch
                    { }

                    // Get the enablecondition node
                    BaseWidget.EnableConditionClass enableCondition = new BaseWidget.EnableConditionClass();
                    try
                    {
                        // Same enablecondition parsing as for text boxes; a condition that has no
                        // value children is still kept, with an empty Values array.
                        XmlNode enableConditionNode = widgetNode.SelectSingleNode("enablecondition");
                        XmlNodeList valueNodeList = enableConditionNode.SelectNodes("value");
                        string[] valuesList = new string[valueNodeList.Count];
                        for (int j = 0; j < valueNodeList.Count; j++)
                        {
                            valuesList[j] = valueNodeList[j].InnerText;
                        }
                        enableCondition = new BaseWidget.EnableConditionClass(enableConditionNode.Attributes["tag"].Value, valuesList);
                    }
                    catch
                    {}

                    // Get the checked node
                    bool ischecked = false;
                    try
                    {
                        // checked is a child element, unlike readonly and callback, which are
                        // attributes; only text that bool.Parse accepts as true turns it on.
                        ischecked = bool.Parse(widgetNode.SelectSingleNode("checked").InnerText);
                    }
                    catch
                    {}

                   // Get the alignment node
                    ContentAlignment checkAlign = ContentAlignment.MiddleRight;
                    try
                    {
                        // The comparison is exact and case-sensitive: only left gives MiddleLeft,
                        // while Left, right or a missing alignment keep the MiddleRight default.
                        string alignment = widgetNode.SelectSingleNode("alignment").InnerText;
                        if (alignment.Equals("left"))
                        {
                            checkAlign = ContentAlignment.MiddleLeft;
                        }
                    }
                    catch
                    {}                   

                    // Crate the control
                    checkBoxArray[i] = new CheckBox(text, new Point(left, top), new Size(width, height), taborder, tag, callback, enableCondition, ischecked, checkAlign);                   
                }

                return checkBoxArray;
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetCheckBoxes exception: " + ex.Message);
            }
            // Empty array on any failure outside the per-field tries.
            return new CheckBox[]{};
        }

        /// <summary>
        /// Builds one FileBrowse per filebrowse element, adding the file dialog filter and its
        /// index to the common fields.
        /// </summary>
        public FileBrowse[] GetFileBrowses()
        {
            ValidateFileHandle();
            try
            {
                XmlNodeList widgetList = m_WidgetsNode.SelectNodes("filebrowse");
                FileBrowse[] fileBrowseArray = new FileBrowse[widgetList.Count];

                for (int i = 0; i < widgetList.Count; i++)
                {
                    XmlNode widgetNode = widgetList.Item(i);

                    // Get the text attribute
                    string text = "";
                    try
                    {
                        text = widgetNode.SelectSingleNode("text").InnerText;
                    }
                    catch
                    { }

                    // Get the left attribute
                    int left = 0;
                    try
                    {
                        left = int.Parse(widgetNode.SelectSingleNode("left").InnerText);
                    }
                    catch
                    {}

                    // Get the top attribute
                    int top = 0;
                    try
                    {
                        top = int.Parse(widgetNode.SelectSingleNode("top").InnerText);
                    }
                    catch
                    {}

                    // Get the width attribute
                    int width = 0;
                    try
                    {
                        width = int.Parse(widgetNode.SelectSingleNode("width").InnerText);
                    }
                    catch
                    {}

                    // Get the height attribute
                    int height = 0;
                    try
                    {
                        height = int.Parse(widgetNode.SelectSingleNode("height").InnerText);
                    }
                    catch
                    {}

                    // Get the taborder attribute
                    int taborder = 0;
                    try
                    {
                        taborder = int.Parse(widgetNode.Attributes["taborder"].Value);
                    }
                    catch
                    {}

                    // Get the tag attribute
                    object tag = "noTag";
                    try
                    {
                        tag = widgetNode.Attributes["tag"].Value;
                    }
                    catch
                    { }

                    // Get the callbackattribute
                    bool callback = false;
                    try
                    {
                        callback = bool.Parse(widgetNode.Attributes["callback"].Value);
                    }
                    catch
                    { }

                    // Get the enablecondition node
                    BaseWidget.EnableConditionClass enableCondition = new BaseWidget.EnableConditionClass();
                    try
                    {
                        XmlNode enableConditionNode = widgetNode.SelectSingleNode("enablecondition");
                        XmlNodeList valueNodeList = enableConditionNode.SelectNodes("value");
                        string[] valuesList = new string[valueNodeList.Count];
                        for (int j = 0; j < valueNodeList.Count; j++)
                        {
                            valuesList[j] = valueNodeList[j].InnerText;
                        }
                        enableCondition = new BaseWidget.EnableConditionClass(enableConditionNode.Attributes["tag"].Value, valuesList);
                    }
                    catch
                    {}

                   // Get the filter node
                    string filter = "All files (*.*)|*.*";
                    // Defaults for a layout with no filter: the all-files pattern and index 0.
                    int filterIndex = 0;
                    try
                    {
                        XmlNode filterNode = widgetNode.SelectSingleNode("filter");
                        // Type and index are read in order inside one try: a filter whose type is
                        // valid but whose index is not numeric keeps the parsed type and leaves
                        // the index 0, while a missing type also skips the index.
                        filter = filterNode.SelectSingleNode("type").InnerText;
                        filterIndex = int.Parse(filterNode.SelectSingleNode("index").InnerText);                        
                    }
                    catch
                    {}                   

                    // Create the control
                    fileBrowseArray[i] = new FileBrowse(text, new Point(left, top), new Size(width, height), taborder, tag, callback, enableCondition, filter, filterIndex);                   
                }

                // Each FileBrowse carries the raw filter string and index; the parser does not
                // check the filter's pipe-separated format.
                return fileBrowseArray;
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("LayoutFileParser GetFileBrowses exception: " + ex.Message);
            }
            // Empty array when something fails outside the per-field tries, as in the other
            // getters.
            return new FileBrowse[]{};
        }
    }
}
