/*
 * Exercises the public dialog API end to end by writing each layout to a temporary file,
 * decorating a fresh dialog from it and inspecting the resulting WinForms controls. Widgets wraps
 * a fragment in a fixed 400 by 300 dialog, Decorate builds the form, Widget<T> finds controls past
 * the built-in ones, and Field reads private members by reflection. The class is also the item
 * callback, returning fixed values, and the submit callback, recording each batch in m_Submits and
 * answering with m_Accept. xUnit makes a new instance per test, so both fields start fresh each
 * time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using UIBuilder;
using UIBuilder.Internal;
using UIBuilder.Internal.Control;
using Xunit;

/// <summary>
/// Drives the real dialog as a caller does, on small layouts written to temporary files. The
/// class is its own item and submit callback.
/// </summary>
public class DialogTests : IFlexItemCallback, ISubmitCallback
{
    /// <summary>
    /// Answer given by SubmitChanges; tests set it false to see how a refused submit is handled.
    /// </summary>
    private bool m_Accept = true;
    /// <summary>
    /// One entry per SubmitChanges call, refused ones included, so its count shows how many submits
    /// happened.
    /// </summary>
    private List<IPropertyPair[]> m_Submits = new List<IPropertyPair[]>();

    public string[] GetStringListItem(object tag, ref int selectedIndex)
    {
        // Index 1 selects "y", which is what callback combo boxes are expected to show.
        selectedIndex = 1;
        return new string[] {"x", "y"};
    }

    public string GetStringItem(object tag)
    {
        // Echoes the tag so a test can tell which widget asked, e.g. tag "t" gives "from t".
        return "from " + tag;
    }

    public bool GetCheckState(object tag)
    {
        return true;
    }

    public bool SubmitChanges(IPropertyPair[] items)
    {
        m_Submits.Add(items);
        return m_Accept;
    }

    private static string WriteLayout(string xml)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, xml);
        return path;
    }

    private static string Widgets(string widgets)
    {
        return WriteLayout("<dialog name=\"Test\" width=\"400\" height=\"300\"><widgets>" + widgets + "</widgets></dialog>");
    }

    private static Form Decorate(string widgets, IFlexItemCallback callback)
    {
        IFlexibleDialog dialog = UIBuilderLib.CreateDialog();
        if (callback != null)
        {
            // Registration must come before DecorateDialog, since callback widgets take their
            // values while the layout is built; null skips it so widgets keep their layout text.
            dialog.RegisterCallbackListener(callback);
        }
        dialog.DecorateDialog(Widgets(widgets));
        return (Form)dialog;
    }

    // The index-th control of type T that the layout added; OK, Cancel and the warning icon come first.
    private static T Widget<T>(Form form, int index) where T : System.Windows.Forms.Control
    {
        // index-- == 0 compares before decrementing, so with index 1 the first match only brings
        // it to 0 and the second match is returned; null comes back when there are too few
        // matches.
        for (int i = 3; i < form.Controls.Count; i++)
        {
            if (form.Controls[i] is T && index-- == 0)
            {
                return (T)form.Controls[i];
            }
        }
        return null;
    }

    private static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    private static Dictionary<string, string> Values(IPropertyPair[] pairs)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (IPropertyPair pair in pairs)
        {
            // A repeated tag overwrites the earlier value instead of throwing as Add would.
            values[pair.Tag] = pair.Value;
        }
        return values;
    }

    [Fact]
    public void CreateDialogMakesANewFormWithOkCancelAndHiddenWarning()
    {
        IFlexibleDialog first = UIBuilderLib.CreateDialog();
        Form form = (Form)first;
        Assert.NotSame(first, UIBuilderLib.CreateDialog());
        Assert.Equal("&OK", ((Button)form.AcceptButton).Text);
        Assert.Equal(DialogResult.Cancel, ((Button)form.CancelButton).DialogResult);
        // Controls[0] is the warning icon, hidden until a refused submit shows it.
        System.Windows.Forms.Label warning = (System.Windows.Forms.Label)form.Controls[0];
        Assert.NotNull(warning.Image);
        Assert.False(warning.Visible);
    }

    [Fact]
    public void DecorateDialogBuildsEveryWidgetFromTheLayout()
    {
        IFlexibleDialog dialog = UIBuilderLib.CreateDialog();
        dialog.DecorateDialog(WriteLayout("<dialog name=\"Order\" width=\"420\" height=\"330\" debug=\"true\"><widgets>"
            + "<label taborder=\"4\"><text>Name</text><left>5</left><top>6</top><width>70</width><height>20</height></label>"
            + "<textbox taborder=\"2\" readonly=\"true\"><text>Bob</text><left>80</left><top>6</top><width>100</width><height>20</height></textbox>"
            + "<combobox taborder=\"1\"><text>b</text><choices><item>a</item><item>b</item></choices></combobox>"
            + "<checkbox taborder=\"3\"><text>Go</text><checked>true</checked><alignment>left</alignment></checkbox>"
            + "<filebrowse taborder=\"0\"><text>/tmp/f</text><width>200</width><height>22</height></filebrowse>"
            + "</widgets></dialog>"));
        Form form = (Form)dialog;
        Assert.Equal("Order", form.Text);
        Assert.Equal(new Size(420, 330), form.Size);

        System.Windows.Forms.Label label = Widget<System.Windows.Forms.Label>(form, 0);
        Assert.Equal("Name", label.Text);
        Assert.Equal(new Rectangle(5, 6, 70, 20), label.Bounds);
        // Tab indexes are the layout's taborder plus 3: taborder 4 becomes 7, 2 becomes 5, 1
        // becomes 4 and 0 becomes 3.
        Assert.Equal(7, label.TabIndex);
        // debug="true" in the layout gives labels the highlight background.
        Assert.Equal(SystemColors.Highlight, label.BackColor);

        System.Windows.Forms.TextBox textBox = Widget<System.Windows.Forms.TextBox>(form, 0);
        Assert.Equal("Bob", textBox.Text);
        Assert.True(textBox.ReadOnly);
        Assert.Equal(5, textBox.TabIndex);

        System.Windows.Forms.ComboBox comboBox = Widget<System.Windows.Forms.ComboBox>(form, 0);
        Assert.Equal("b", comboBox.SelectedItem);
        Assert.Equal(2, comboBox.Items.Count);
        Assert.Equal(4, comboBox.TabIndex);

        System.Windows.Forms.CheckBox checkBox = Widget<System.Windows.Forms.CheckBox>(form, 0);
        Assert.True(checkBox.Checked);
        // Alignment "left" puts the check box on the left, as MiddleLeft.
        Assert.Equal(ContentAlignment.MiddleLeft, checkBox.CheckAlign);

        FileBrowseControl fileBrowse = Widget<FileBrowseControl>(form, 0);
        Assert.Equal("/tmp/f", fileBrowse.Text);
        Assert.Equal(new Size(200, 22), fileBrowse.Size);
        Assert.Equal(3, fileBrowse.TabIndex);
        // The file browser has the lowest taborder, 0, and becomes the active control.
        Assert.Same(fileBrowse, form.ActiveControl);
    }

    [Fact]
    public void CallbackListenerFillsCallbackWidgetsUntilUnregistered()
    {
        string widgets = "<textbox tag=\"t\" callback=\"true\"><text>layout</text></textbox>"
            + "<combobox tag=\"c\" callback=\"true\"><text>a</text><choices><item>a</item></choices></combobox>"
            + "<checkbox tag=\"k\" callback=\"true\"></checkbox>"
            + "<filebrowse tag=\"f\" callback=\"true\"><text>layout</text></filebrowse>"
            + "<textbox tag=\"n\"><text>own</text></textbox>";
        Form form = Decorate(widgets, this);
        // Callback text comes from GetStringItem instead of the layout's "layout"; the text box
        // without callback keeps its own "own".
        Assert.Equal("from t", Widget<System.Windows.Forms.TextBox>(form, 0).Text);
        Assert.Equal("own", Widget<System.Windows.Forms.TextBox>(form, 1).Text);
        // The combo box shows "y", item 1 of the callback list, not the layout's "a".
        Assert.Equal("y", Widget<System.Windows.Forms.ComboBox>(form, 0).Text);
        Assert.True(Widget<System.Windows.Forms.CheckBox>(form, 0).Checked);
        Assert.Equal("from f", Widget<FileBrowseControl>(form, 0).Text);

        // Unregistering before DecorateDialog leaves each callback widget with its layout value,
        // and the check box, which has no checked element, unchecked.
        IFlexibleDialog dialog = UIBuilderLib.CreateDialog();
        dialog.RegisterCallbackListener(this);
        dialog.UnregisterCallbackListener(this);
        dialog.DecorateDialog(Widgets(widgets));
        form = (Form)dialog;
        Assert.Equal("layout", Widget<System.Windows.Forms.TextBox>(form, 0).Text);
        Assert.Equal("a", Widget<System.Windows.Forms.ComboBox>(form, 0).Text);
        Assert.False(Widget<System.Windows.Forms.CheckBox>(form, 0).Checked);
    }

    [Fact]
    public void EnableConditionFollowsTheNamedWidgetOnEveryChange()
    {
        Form form = Decorate("<checkbox tag=\"on\"></checkbox>"
            + "<combobox tag=\"mode\"><text>a</text><choices><item>a</item><item>b</item><item>c</item></choices></combobox>"
            + "<textbox tag=\"t1\"><enablecondition tag=\"on\"><value>true</value></enablecondition></textbox>"
            + "<textbox tag=\"t2\"><enablecondition tag=\"mode\"><value>b</value><value>c</value></enablecondition></textbox>"
            + "<filebrowse tag=\"file\"><text>/tmp/x</text></filebrowse>"
            + "<textbox tag=\"t3\"><enablecondition tag=\"file\"><value>/tmp/x</value></enablecondition></textbox>", null);
        System.Windows.Forms.TextBox byCheck = Widget<System.Windows.Forms.TextBox>(form, 0);
        System.Windows.Forms.TextBox byCombo = Widget<System.Windows.Forms.TextBox>(form, 1);
        // Both start disabled: the check box is unchecked and the combo box shows "a", which is
        // neither b nor c.
        Assert.False(byCheck.Enabled);
        Assert.False(byCombo.Enabled);

        // Setting the watched controls from code re-evaluates the conditions at once, without the
        // form being shown.
        Widget<System.Windows.Forms.CheckBox>(form, 0).Checked = true;
        Widget<System.Windows.Forms.ComboBox>(form, 0).SelectedItem = "c";
        Assert.True(byCheck.Enabled);
        Assert.True(byCombo.Enabled);

        Widget<System.Windows.Forms.ComboBox>(form, 0).SelectedItem = "a";
        Assert.False(byCombo.Enabled);

        // The third text box is enabled only while the file browser's text equals "/tmp/x";
        // changing the path to "/tmp/y" disables it.
        System.Windows.Forms.TextBox byPath = Widget<System.Windows.Forms.TextBox>(form, 2);
        Assert.True(byPath.Enabled);
        Widget<FileBrowseControl>(form, 0).Text = "/tmp/y";
        Assert.False(byPath.Enabled);
    }

    [Fact]
    public void OkSubmitsTaggedValuesAndClosesOnlyWhenAccepted()
    {
        Form form = Decorate("<textbox tag=\"t\"><text>hi</text></textbox><checkbox tag=\"k\"><checked>true</checked></checkbox>"
            + "<combobox tag=\"c\"><text>b</text><choices><item>a</item><item>b</item></choices></combobox>", null);
        // Clicking OK from the Shown handler submits through the modal loop as a user would.
        form.Shown += delegate { ((Button)form.AcceptButton).PerformClick(); };
        Assert.Equal(DialogResult.OK, ((IFlexibleDialog)form).DisplayDialog(this, false));
        Dictionary<string, string> values = Values(m_Submits[0]);
        Assert.Equal(3, values.Count);
        Assert.Equal("hi", values["t"]);
        // The check box is submitted as "True", the spelling of bool.ToString; each tagged widget
        // gives one entry, three here.
        Assert.Equal("True", values["k"]);
        Assert.Equal("b", values["c"]);

        m_Accept = false;
        form = Decorate("<textbox tag=\"t\"></textbox>", null);
        bool openAfterRefusal = false;
        form.Shown += delegate
        {
            ((Button)form.AcceptButton).PerformClick();
            // BeginInvoke queues the check behind the OK click, so it sees the form after the
            // refusal was handled; Cancel then ends the modal loop.
            form.BeginInvoke((MethodInvoker)delegate
            {
                openAfterRefusal = form.Visible;
                ((Button)form.CancelButton).PerformClick();
            });
        };
        Assert.Equal(DialogResult.Cancel, ((IFlexibleDialog)form).DisplayDialog(this, false));
        Assert.True(openAfterRefusal);
        // The refused batch was still recorded, making two in total.
        Assert.Equal(2, m_Submits.Count);

        form = Decorate("<textbox tag=\"t\"></textbox>", null);
        form.Shown += delegate { ((Button)form.AcceptButton).PerformClick(); };
        // A null submit callback still lets OK close the dialog with DialogResult.OK.
        Assert.Equal(DialogResult.OK, ((IFlexibleDialog)form).DisplayDialog(null, false));
    }

    [Fact]
    public void AutoSubmitReturnsWithoutShowing()
    {
        Form form = Decorate("<textbox tag=\"t\"><text>hi</text></textbox>", null);
        // With auto submit the values go straight to SubmitChanges and the form is never shown.
        Assert.Equal(DialogResult.OK, ((IFlexibleDialog)form).DisplayDialog(this, true));
        Assert.Equal("hi", Values(m_Submits[0])["t"]);
        Assert.False(form.Visible);

        m_Accept = false;
        form = Decorate("<textbox tag=\"t\"></textbox>", null);
        // A refused auto submit returns DialogResult.None rather than Cancel.
        Assert.Equal(DialogResult.None, ((IFlexibleDialog)form).DisplayDialog(this, true));
    }

    [Fact]
    public void AsyncSubmitCompletedWarnsOrCloses()
    {
        Form form = Decorate("<textbox tag=\"t\"></textbox>", null);
        IFlexibleDialog dialog = (IFlexibleDialog)form;
        System.Windows.Forms.Label warning = (System.Windows.Forms.Label)form.Controls[0];
        bool warned = false;
        string tip = null;
        form.Shown += delegate
        {
            // A failed completion shows the warning icon with the message as its tooltip and keeps
            // the form open; the queued check runs once that has taken effect, and the successful
            // completion then closes with OK.
            dialog.AsyncSubmitCompleted(false, "Name is required.");
            form.BeginInvoke((MethodInvoker)delegate
            {
                warned = warning.Visible && form.Visible;
                // The tooltip object is private, hence reflection on m_Tooltip.
                tip = ((ToolTip)Field(form, "m_Tooltip")).GetToolTip(warning);
                dialog.AsyncSubmitCompleted(true, null);
            });
        };
        Assert.Equal(DialogResult.OK, dialog.DisplayDialog(null, false));
        Assert.True(warned);
        Assert.Equal("Name is required.", tip);
    }

    [Fact]
    public void FileBrowseOpensItsDialogWithTheLayoutFilter()
    {
        Form form = Decorate("<filebrowse tag=\"f\"><filter><type>Text (*.txt)|*.txt|All (*.*)|*.*</type><index>2</index></filter></filebrowse>", null);
        // The filter string and index pass unchanged to the widget's private OpenFileDialog.
        OpenFileDialog openFile = (OpenFileDialog)Field(Widget<FileBrowseControl>(form, 0), "m_OpenFileDialog");
        Assert.Equal("Text (*.txt)|*.txt|All (*.*)|*.*", openFile.Filter);
        Assert.Equal(2, openFile.FilterIndex);
    }

    [Fact]
    public void LayoutErrorsThrowOrFallBackToDefaults()
    {
        // Unclosed XML and a wrong root element both end in the same generic Exception message.
        foreach (string bad in new string[] {"<dialog><widgets>", "<window name=\"x\"/>"})
        {
            Exception ex = Assert.Throws<Exception>(delegate { UIBuilderLib.CreateDialog().DecorateDialog(WriteLayout(bad)); });
            Assert.Equal("Layout file exception. Invalid xml file schema.", ex.Message);
        }

        IFlexibleDialog dialog = UIBuilderLib.CreateDialog();
        // A missing layout file does not throw; the form falls back to a default title, 500 by
        // 400, and only its three built-in controls.
        dialog.DecorateDialog("/nonexistent/layout.xml");
        Form form = (Form)dialog;
        Assert.Equal("Invalid Window Title", form.Text);
        Assert.Equal(new Size(500, 400), form.Size);
        Assert.Equal(3, form.Controls.Count);
        // Decorating a second time throws, even when the first call fell back to defaults.
        Exception again = Assert.Throws<Exception>(delegate { dialog.DecorateDialog("/nonexistent/layout.xml"); });
        Assert.Equal("Flexible dialog already decorated once.", again.Message);

        form = Decorate("<textbox tag=\"t\"><text>kept</text><left>12px</left><top>9</top></textbox>", null);
        System.Windows.Forms.TextBox textBox = Widget<System.Windows.Forms.TextBox>(form, 0);
        // An unparsable left of "12px" becomes 0 while the other values of the same widget are
        // still applied.
        Assert.Equal(new Point(0, 9), textBox.Location);
        Assert.Equal("kept", textBox.Text);
    }

    [Fact]
    public void ParserKeepsDefaultsForMissingOrUnexpectedValues()
    {
        LayoutFileParser parser = new LayoutFileParser(WriteLayout("<dialog width=\"300\" debug=\"yes\"><widgets>"
            + "<textbox readonly=\"yes\" callback=\"1\"><enablecondition><value>v</value></enablecondition></textbox>"
            + "<checkbox><alignment>Left</alignment></checkbox>"
            + "<combobox readonly=\"true\"></combobox>"
            + "<filebrowse><filter><type>Logs|*.log</type></filter></filebrowse>"
            + "<label></label></widgets></dialog>"));
        // "yes" and "1" are not read as true, so debug, readonly and callback stay false.
        Assert.False(parser.IsDebugging());
        // A width without a height falls back to the whole default size, 500 by 400, dropping the
        // given width too.
        Assert.Equal(new Size(500, 400), parser.GetDialogSize());

        UIBuilder.Internal.Widget.TextBox textBox = parser.GetTextBoxes()[0];
        Assert.False(textBox.Readonly);
        Assert.False(textBox.Callback);
        // Missing parts get defaults: "noTag" for the tag, an empty condition tag, an empty text
        // box text, but placeholder texts for check boxes and labels.
        Assert.Equal("noTag", textBox.Tag);
        Assert.Equal("", textBox.EnableCondition.Tag);
        Assert.Equal("", textBox.Text);

        UIBuilder.Internal.Widget.CheckBox checkBox = parser.GetCheckBoxes()[0];
        // "Left" with a capital is not recognized, so the default MiddleRight stays.
        Assert.Equal(ContentAlignment.MiddleRight, checkBox.Alignment);
        Assert.Equal("Invalid Checkbox Text", checkBox.Text);
        Assert.Empty(parser.GetComboBoxes()[0].Choices);
        Assert.Equal("Invalid Label Text", parser.GetLabels()[0].Text);

        UIBuilder.Internal.Widget.FileBrowse fileBrowse = parser.GetFileBrowses()[0];
        Assert.Equal("Logs|*.log", fileBrowse.Filter);
        // A filter without an index element leaves FilterIndex at 0.
        Assert.Equal(0, fileBrowse.FilterIndex);
    }
}
