using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Welsavio
{
    /// <summary>Crate a form of dynamic controls to capture command arguments</summary>
    /// <remarks>This class simplifies the creation of forms with dynamic controls (combobox, textbox, and checkbox), so<br />
    /// that command languages like vmrun (which have tons of switches and arguments) can be presented to the user.<br />
    /// As controls are added to the form, they are automatically arranged from top to bottom, so you don't need to<br />
    /// worry about layout. Controls are created using methods such as AddListParameter(). The form provides<br />
    /// a means to create tooltips for each command which is shown when the mouse hovers over a control.<br />
    /// <br />
    /// A note on parameter ordering: Parameters are added in the logical order in which they will appear on the form</remarks>
    public partial class DynamicParameters : Form
    {
        // Form properties
        private const int controlHeight = 24;
        private const int controlWidth = 290;
        private const int controlSpacing = 12;
        /// <summary>
        /// Leaves 140 pixels for the label column; labels longer than that overlap the control.
        /// </summary>
        private const int controlLeft = labelLeft + 140;
        private const int labelLeft = 12;
        private const int startingFormHeight = 80;

        // Internal vars
        private int lastControlBottom = 0;
        private int controlCount = 0;
        private ToolTip tt = null;
        private string _ArgumentString = null;

        // Form properties
        /// <summary>The dynamic arguments collected from form entry in the format arg1 arg2 arg3, etc...</summary>
        public string ArgumentString { get { return _ArgumentString; } }

        /// <summary>Capture command arguments for a command</summary>
        /// <param name="commandName">Command name shown in the window title while entering arguments for the command,
        /// i.e. Launch</param>
        /// <example>C#
        ///   DynamicParameters dynamicParameters = new DynamicParameters("Launch");
        ///   dynamicParameters.AddListParameter("Send Password", new ArrayList { "true", "false" }, "Send the password");
        ///   dynamicParameters.AddTextParameter("Username", "User name");
        ///   dynamicParameters.AddTextParameter("Password", "Password");
        /// <br />
        /// The ArgumentString is only set when the OK button is pressed, so check the dialog result before using it:
        ///   if (dynamicParameters.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        ///   {
        ///     // Do something with: ArgumentString;
        ///   }
        /// </example>
        public DynamicParameters(string commandName)
        {
            InitializeComponent();

            // Set the command name onto the window
            this.Text = string.Format("{0} Parameters", commandName);

            // Wire up additional events
            okButton.Click += new EventHandler(okButton_Click);

        }

        // Form events
        private void okButton_Click(object sender, EventArgs e)
        {
            // The argument string is built before the dialog closes, so ArgumentString is set only
            // when OK was pressed.
            _ArgumentString = BuildArgumentString();
            DialogResult = DialogResult.OK;
            Close();
        }
        private string BuildArgumentString()
        {
            // Scan over each control, and build a string of arguments

            string args = null;

            // Arguments follow the order of the Controls collection, which is the order the
            // parameters were added; labels and the OK and Cancel buttons match no case and are
            // skipped.
            foreach (Control c in this.Controls)
            {
                // Decide what the control's type is
                switch (c.GetType().ToString())
                {
                    // Matching on the exact type name means subclasses of these controls produce
                    // no argument.
                    case "System.Windows.Forms.ComboBox":
                        {
                            // Selected value from combo box
                            args += string.Format("{0} ",
                                ((ComboBox)c).Text);

                            break;
                        }

                    // Blank or whitespace-only text boxes contribute nothing, so an optional
                    // argument can be left empty.
                    case "System.Windows.Forms.TextBox":
                        {
                            // Supplied text from text box
                            if (((TextBox)c).Text != null && ((TextBox)c).Text.Trim().Length > 0)
                            {
                                // Only text box values are quoted; combo box items and checkbox
                                // names are emitted as they stand.
                                args += string.Format("{0} ",
                                    QuoteArgument(((TextBox)c).Text));
                            }

                            break;
                        }

                    case "System.Windows.Forms.CheckBox":
                        {
                            // Boolean true/false from checkbox, send switch
                            if (((CheckBox)c).Checked)
                            {
                                args += string.Format("{0} ",
                                    ((CheckBox)c).Text);
                            }
                            break;
                        }
                }
            }

            // Remove any superfluous whitespace at end of string
            if (args != null) { args = args.Trim(); }

            // Null when no control contributed, for example when only unchecked checkboxes were
            // added.
            return args;
        }

        // Wrap a value in quotes, escaping embedded quotes and trailing backslashes
        private static string QuoteArgument(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                // Backslashes are held back and counted because how many to emit depends on the
                // next character.
                if (ch == '\\') { backslashes++; continue; }
                // A run of backslashes is doubled only when it precedes a quote, plus one more to
                // escape the quote itself; elsewhere backslashes pass through literally. Example:
                // a\"b becomes a\\\"b inside the quotes.
                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped. Example:
            // C:\dir\ becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        // Dynamic parameter add methods
        /// <summary>Add a check box switch to the form</summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="hint">Tooltip text for the parameter</param>
        public void AddBooleanParameter(string name, string hint)
        {
            CheckBox option = new CheckBox();
            option.Text = name;
            option.TextAlign = ContentAlignment.MiddleLeft;

            // No label is shown because the checkbox displays its own name, which is also the
            // switch that gets emitted.
            ConfigureControl(option, name, hint, false);
        }

        /// <summary>Add a text box to the form</summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="hint">Tooltip text for the parameter</param>
        public void AddTextParameter(string name, string hint)
        {
            TextBox option = new TextBox();

            ConfigureControl(option, name, hint, true);
        }

        /// <summary>Add a drop-down (list) of options to the form</summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="list">ArrayList of items to include in the list</param>
        /// <param name="hint">Tooltip text for the parameter</param>
        public void AddListParameter(string name, ArrayList list, string hint)
        {
            ComboBox option = new ComboBox();
            option.DropDownStyle = ComboBoxStyle.DropDownList;
            // Every item must be a string, or the cast in this loop throws.
            foreach (string li in list)
            {
                option.Items.Add(li);
            }
            // Throws if the list is empty, because index 0 then does not exist; the first item is
            // always the default.
            option.SelectedIndex = 0;

            ConfigureControl(option, name, hint, true);
        }

        // Internal methods
        private void ConfigureControl(Control c, string commandName, string commandHint, bool showLabel)
        {
            // Increment the control count
            controlCount++;

            // Add a label?
            if (showLabel)
            {
                Label commandLabel = new Label();
                commandLabel.Location = new Point(labelLeft, lastControlBottom + controlSpacing);
                commandLabel.Size = new Size(0, controlHeight);
                commandLabel.AutoSize = true;
                commandLabel.Text = string.Format("{0}:", commandName);
                commandLabel.TextAlign = ContentAlignment.MiddleLeft;
                commandLabel.Name = string.Format("dynamicLabel{0}", controlCount.ToString());
                commandLabel.ForeColor = Color.Black;
                commandLabel.Visible = true;
            
                this.Controls.Add(commandLabel);
            }

            c.Location = new Point(controlLeft, lastControlBottom + controlSpacing);
            c.Size = new Size(controlWidth, controlHeight);
            c.Name = string.Format("dynamicControl{0}", controlCount.ToString());
            c.Font = new Font("Consolas", c.Font.Size);
            c.ForeColor = Color.Blue;
            // Dynamic controls take tab indexes from 0, ahead of OK (1000) and Cancel (1001).
            c.TabIndex = controlCount - 1;
            
            // Store the command name and hint inside the Tag
            System.Xml.XmlDocument xD = new System.Xml.XmlDocument();
            // The name and hint are set through InnerText, so characters such as < and & are
            // escaped and the stored XML stays well-formed when reloaded on hover.
            xD.LoadXml("<command><name /><hint /></command>");
            xD.SelectSingleNode("command/name").InnerText = commandName;
            xD.SelectSingleNode("command/hint").InnerText = commandHint;
            c.Tag = xD.InnerXml;

            // Wire up a mouse over event
            c.MouseHover += new EventHandler(c_MouseHover);

            // Show the control
            c.Visible = true;

            // Set the new last control bottom
            lastControlBottom = c.Bottom;

            // Add the control
            this.Controls.Add(c);

            // Ensure the form expands to fit the new control, allowing 80 pixels for the buttons and borders
            this.Height = startingFormHeight + lastControlBottom;
        }
        private void c_MouseHover(object sender, System.EventArgs e)
        {
            // Create the ToolTip and associate with the Form container.
            if (tt != null) { tt.Dispose(); }

            System.Xml.XmlDocument xD = new System.Xml.XmlDocument();
            // Every control hooked to this handler has its Tag set in ConfigureControl, so the Tag
            // always holds the XML written there.
            xD.LoadXml(((Control)sender).Tag.ToString());

            if (components == null) { components = new System.ComponentModel.Container(); }
            tt = new ToolTip(components);
            tt.RemoveAll();

            tt.ToolTipTitle = xD.SelectSingleNode("command/name").InnerText;
            tt.ToolTipIcon = ToolTipIcon.Info;
            tt.UseAnimation = true;
            tt.UseFading = true;

            // Set up the ToolTip text for the Hint
            tt.SetToolTip((Control)sender, xD.SelectSingleNode("command/hint").InnerText);
        }
    }
}
