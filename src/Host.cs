/*
 * Edits one Host entry of the gui xml through a modal dialog. Host_Load fills the Credentials and
 * type lists and, in edit mode, reads the stored values back. Changing the type or the Local box
 * reruns UpdateAddressFields, which decides whether address and port can be typed. Save runs
 * ValidateForm, builds the connect arguments from the type's template and writes the entry with
 * SetHost before closing with OK. Type names, default ports, local flags and connect arguments
 * come from vmrunInfoXmlWrapper, and each step opens its own copy of the gui xml rather than
 * sharing one.
 */
using System;
using System.Windows.Forms;

namespace Welsavio
{
  /// <summary>
  /// Dialog for adding or editing one Host entry in the gui xml. When hostName is null the dialog
  /// adds a new Host; otherwise it edits the Host stored under hostName.
  /// </summary>
  public class Host : Form
  {
    private Label label1;
    private TextBox nameTextBox;
    private Label label2;
    private ComboBox typeComboBox;
    private CheckBox localCheckBox;
    private Label label3;
    private TextBox addressTextBox;
    private Label label4;
    private TextBox portTextBox;
    private Label label5;
    private ComboBox credentialsComboBox;
    private Button newCredentialsButton;
    private Button addButton;
    private Button canButton;
    /// <summary>
    /// Null in add mode and the stored name in edit mode; ValidateForm and SetHost both depend on
    /// this difference.
    /// </summary>
    private string _hostName = null;
    private string _guiXmlPath = null;
    private string _vmrunPath = null;
    /// <summary>
    /// Shows the error icon beside the first field that fails ValidateForm.
    /// </summary>
    private ErrorProvider ep = new ErrorProvider();

    private System.ComponentModel.IContainer components = null;




    public Host(string hostName, string guiXmlPath, string vmrunPath)
    {
      // This call is required by the designer.
      InitializeComponent();

      //Define Globals
      _hostName = hostName;
      _guiXmlPath = guiXmlPath;
      _vmrunPath = vmrunPath;

      //Event Handlers
      this.Load += new EventHandler(Host_Load);
      this.addButton.Click += new EventHandler(addButton_Click);
      this.typeComboBox.SelectedIndexChanged += new EventHandler(typeComboBox_SelectedIndexChanged);
      this.localCheckBox.CheckedChanged += new EventHandler(localCheckBox_CheckedChanged);
      this.newCredentialsButton.Click += new EventHandler(newCredentialsButton_Click);
    }


    private void newCredentialsButton_Click(Object sender, EventArgs e)
    {
      //Create an instance of the Credentials Editor, not in Edit mode
      Credentials myCredentials = new Credentials(null, _guiXmlPath);

      //Check the user actually saved an entry
      if (myCredentials.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        //Update the credentials combo box and select the newly created item
        UpdateCredentialsList();
        // UpdateCredentialsList runs first so that the new name is already an item, because
        // setting Text on a DropDownList only selects an item that exists.
        credentialsComboBox.Text = myCredentials.CredentialsName;
      }
    }


    private void typeComboBox_SelectedIndexChanged(Object sender, EventArgs e)
    {
      //Offer the default port of the chosen type
      portTextBox.Text = new vmrunInfoXmlWrapper().GetDefaultPort(typeComboBox.Text);

      UpdateAddressFields();
    }


    private void localCheckBox_CheckedChanged(Object sender, EventArgs e)
    {
      UpdateAddressFields();
    }


    /// <summary>
    /// Local types take no address; remote types need one; optional types ask with the Local box.
    /// </summary>
    private void UpdateAddressFields()
    {
      vmrunInfoXmlWrapper.LocalFlag localFlag = new vmrunInfoXmlWrapper().GetLocalFlag(typeComboBox.Text);

      localCheckBox.Enabled = (localFlag == vmrunInfoXmlWrapper.LocalFlag.Optional);
      // Traced: a True flag gives a disabled, checked box; a False flag gives a disabled,
      // unchecked box; an Optional flag keeps the user's choice. A CheckedChanged raised here
      // reruns this method, which computes the same value and so does not raise it again.
      localCheckBox.Checked = (localFlag == vmrunInfoXmlWrapper.LocalFlag.True || (localCheckBox.Enabled && localCheckBox.Checked));

      addressTextBox.Enabled = !localCheckBox.Checked;
      portTextBox.Enabled = !localCheckBox.Checked;
    }


    private void addButton_Click(Object sender, EventArgs e)
    {
      //if the form is valid, then save the information
      if (ValidateForm())
      {
        vmrunInfoXmlWrapper vmrunInfo = new vmrunInfoXmlWrapper();
        string address = String.Empty;
        string port = String.Empty;
        string arguments = String.Empty;

        //A remote Host is reached through the connect argument of its type
        if (!localCheckBox.Checked)
        {
          address = addressTextBox.Text.Trim();
          port = portTextBox.Text.Trim();
          // The connect argument template takes the address as {0} and the port as {1}; a local
          // Host keeps all three values as empty strings.
          arguments = String.Format(vmrunInfo.GetConnectArgument(typeComboBox.Text), address, port);
        }

        //Create an object for vmrunGUI.xml
        vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

        //Add the Host, or change the one being edited
        mygui.SetHost(_hostName, nameTextBox.Text.Trim(), vmrunInfo.ConvertFriendlyNameToType(typeComboBox.Text), address, port, arguments, credentialsComboBox.Text);

        //Save the xml
        mygui.SaveXml();

        //Set the return value to ok
        DialogResult = System.Windows.Forms.DialogResult.OK;

        Close();
      }
    }


    private void Host_Load(Object sender, EventArgs e)
    {
      //Load the Credentials
      UpdateCredentialsList();

      //Load the Host types
      foreach (string type in new vmrunInfoXmlWrapper().GetHostFriendlyNames())
      {
        typeComboBox.Items.Add(type);
      }

      //Check if we are editing an existing Host
      if (_hostName != null)
      {
        //Create an object for vmrunGUI.xml
        vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

        nameTextBox.Text = _hostName;

        //Selecting the type fills the default port, so the stored port is set after it
        typeComboBox.Text = new vmrunInfoXmlWrapper().ConvertTypeToFriendlyName(mygui.GetHostType(_hostName));
        addressTextBox.Text = mygui.GetHostChildNodeInnerText(_hostName, "address");
        portTextBox.Text = mygui.GetHostChildNodeInnerText(_hostName, "port");

        //An optional type stored without an address is a local Host
        localCheckBox.Checked = (localCheckBox.Checked || (localCheckBox.Enabled && addressTextBox.Text.Length == 0));

        credentialsComboBox.Text = mygui.GetHostChildNodeInnerText(_hostName, "credentials");
      }
    }


    /// <summary>
    /// Checks run in field order and stop at the first failure. That field gets the error icon and
    /// the focus.
    /// </summary>
    private bool ValidateForm()
    {
      //clear the ErrorProvider
      ep.Clear();

      //Check a name has been specified that no other Host uses
      if (nameTextBox.Text.Trim().Length == 0 || (nameTextBox.Text.Trim() != _hostName && new vmrunGUIXmlWrapper(_guiXmlPath).GetHostNames().Contains(nameTextBox.Text.Trim())))
      {
        // Comparing with _hostName lets an edited Host keep its own name; ArrayList.Contains
        // compares case-sensitively, so names that differ only in case both pass.
        ep.SetError(nameTextBox, "Please specify a unique name for this Host.");
        nameTextBox.Select();
        return false;
      }

      //Check a type has been selected
      if (typeComboBox.SelectedIndex == -1)
      {
        // typeComboBox is a DropDownList, so -1 only means no type has been picked.
        ep.SetError(typeComboBox, "Please specify the type of this Host.");
        typeComboBox.Select();
        return false;
      }

      //Check a remote Host has an address
      if (!localCheckBox.Checked && addressTextBox.Text.Trim().Length == 0)
      {
        // A local Host skips this check, and the port is not checked at all.
        ep.SetError(addressTextBox, "Please specify the address of this Host.");
        addressTextBox.Select();
        return false;
      }

      return true;
    }


    private void UpdateCredentialsList()
    {
      //Clear the Credentials list, leaving an empty entry first as Host Credentials are optional
      credentialsComboBox.Items.Clear();
      // The list is rebuilt in full on each call, so the New button can call it again after adding
      // Credentials.
      credentialsComboBox.Items.Add(String.Empty);

      //Loop through each of the Credentials names and populate the combo box
      foreach (string credentials in new vmrunGUIXmlWrapper(_guiXmlPath).GetCredentialsNames())
      {
        credentialsComboBox.Items.Add(credentials);
      }
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// Designer layout. Cancel and Esc close the dialog without saving through canButton's
    /// DialogResult; Enter goes to addButton, which still runs ValidateForm. localCheckBox starts
    /// disabled until UpdateAddressFields sees an Optional type.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.nameTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.typeComboBox = new System.Windows.Forms.ComboBox();
      this.localCheckBox = new System.Windows.Forms.CheckBox();
      this.label3 = new System.Windows.Forms.Label();
      this.addressTextBox = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.portTextBox = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.credentialsComboBox = new System.Windows.Forms.ComboBox();
      this.newCredentialsButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.canButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 15);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(46, 16);
      this.label1.TabIndex = 10;
      this.label1.Text = "Name:";
      // 
      // nameTextBox
      // 
      this.nameTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.nameTextBox.ForeColor = System.Drawing.Color.Blue;
      this.nameTextBox.Location = new System.Drawing.Point(109, 12);
      this.nameTextBox.Name = "nameTextBox";
      this.nameTextBox.Size = new System.Drawing.Size(277, 23);
      this.nameTextBox.TabIndex = 0;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(13, 45);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(39, 16);
      this.label2.TabIndex = 11;
      this.label2.Text = "Type:";
      // 
      // typeComboBox
      // 
      this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.typeComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.typeComboBox.ForeColor = System.Drawing.Color.Blue;
      this.typeComboBox.FormattingEnabled = true;
      this.typeComboBox.Location = new System.Drawing.Point(109, 42);
      this.typeComboBox.Name = "typeComboBox";
      this.typeComboBox.Size = new System.Drawing.Size(277, 23);
      this.typeComboBox.TabIndex = 1;
      // 
      // localCheckBox
      // 
      this.localCheckBox.AutoSize = true;
      this.localCheckBox.Enabled = false;
      this.localCheckBox.Location = new System.Drawing.Point(109, 72);
      this.localCheckBox.Name = "localCheckBox";
      this.localCheckBox.Size = new System.Drawing.Size(58, 20);
      this.localCheckBox.TabIndex = 2;
      this.localCheckBox.Text = "Local";
      this.localCheckBox.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(13, 103);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(60, 16);
      this.label3.TabIndex = 12;
      this.label3.Text = "Address:";
      // 
      // addressTextBox
      // 
      this.addressTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.addressTextBox.ForeColor = System.Drawing.Color.Blue;
      this.addressTextBox.Location = new System.Drawing.Point(109, 100);
      this.addressTextBox.Name = "addressTextBox";
      this.addressTextBox.Size = new System.Drawing.Size(277, 23);
      this.addressTextBox.TabIndex = 3;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(13, 133);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(35, 16);
      this.label4.TabIndex = 13;
      this.label4.Text = "Port:";
      // 
      // portTextBox
      // 
      this.portTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.portTextBox.ForeColor = System.Drawing.Color.Blue;
      this.portTextBox.Location = new System.Drawing.Point(109, 130);
      this.portTextBox.Name = "portTextBox";
      this.portTextBox.Size = new System.Drawing.Size(80, 23);
      this.portTextBox.TabIndex = 4;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(13, 163);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(77, 16);
      this.label5.TabIndex = 14;
      this.label5.Text = "Credentials:";
      // 
      // credentialsComboBox
      // 
      this.credentialsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.credentialsComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.credentialsComboBox.ForeColor = System.Drawing.Color.Blue;
      this.credentialsComboBox.FormattingEnabled = true;
      this.credentialsComboBox.Location = new System.Drawing.Point(109, 160);
      this.credentialsComboBox.Name = "credentialsComboBox";
      this.credentialsComboBox.Size = new System.Drawing.Size(277, 23);
      this.credentialsComboBox.TabIndex = 5;
      // 
      // newCredentialsButton
      // 
      this.newCredentialsButton.Location = new System.Drawing.Point(404, 159);
      this.newCredentialsButton.Name = "newCredentialsButton";
      this.newCredentialsButton.Size = new System.Drawing.Size(75, 25);
      this.newCredentialsButton.TabIndex = 6;
      this.newCredentialsButton.Text = "New";
      this.newCredentialsButton.UseVisualStyleBackColor = true;
      // 
      // addButton
      // 
      this.addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.addButton.Location = new System.Drawing.Point(164, 199);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(75, 25);
      this.addButton.TabIndex = 7;
      this.addButton.Text = "Save";
      this.addButton.UseVisualStyleBackColor = true;
      // 
      // canButton
      // 
      this.canButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.canButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.canButton.Location = new System.Drawing.Point(254, 199);
      this.canButton.Name = "canButton";
      this.canButton.Size = new System.Drawing.Size(75, 25);
      this.canButton.TabIndex = 8;
      this.canButton.Text = "Cancel";
      this.canButton.UseVisualStyleBackColor = true;
      // 
      // Host
      // 
      this.AcceptButton = this.addButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.canButton;
      this.ClientSize = new System.Drawing.Size(493, 236);
      this.Controls.Add(this.canButton);
      this.Controls.Add(this.addButton);
      this.Controls.Add(this.newCredentialsButton);
      this.Controls.Add(this.credentialsComboBox);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.portTextBox);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.addressTextBox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.localCheckBox);
      this.Controls.Add(this.typeComboBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.nameTextBox);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.MaximizeBox = false;
      this.Name = "Host";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Host";
      this.ResumeLayout(false);
      this.PerformLayout();

    }


  }
}
