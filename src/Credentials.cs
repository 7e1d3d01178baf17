/*
 * Shows a dialog with name, username and password boxes for one stored set of Credentials. On Load
 * it fills the boxes from the gui xml when a name was given. Save validates the boxes, then has
 * vmrunGUIXmlWrapper add or replace the entry and write the file, records the trimmed name for
 * CredentialsName, and closes with DialogResult OK. Each load, check and save opens the xml file
 * anew, so nothing is cached between them.
 */
using System;
using System.Windows.Forms;

namespace Welsavio
{
  /// <summary>
  /// Dialog for adding or editing one Credentials entry in the gui xml. When credentialsName is
  /// null the dialog adds new Credentials; otherwise it edits those stored under that name.
  /// </summary>
  public class Credentials : Form
  {
    private Label label1;
    private TextBox nameTextBox;
    private Label label2;
    private TextBox usernameTextBox;
    private Label label3;
    private TextBox passwordTextBox;
    private Button addButton;
    private Button canButton;
    private string _guiXmlPath = null;
    /// <summary>
    /// Null while adding; otherwise the name being edited, replaced by the saved name after Save.
    /// </summary>
    private string _credentialsName = null;
    private ErrorProvider ep = new ErrorProvider();

    private System.ComponentModel.IContainer components = null;


    /// <summary>
    /// The name of the Credentials, after Save the name they were saved under.
    /// </summary>
    public string CredentialsName
    {
      get { return _credentialsName; }
    }


    public Credentials(string credentialsName, string guiXmlPath)
    {
      // This call is required by the designer.
      InitializeComponent();

      //Define Globals
      _credentialsName = credentialsName;
      _guiXmlPath = guiXmlPath;

      //Event Handlers
      this.Load += new EventHandler(Credentials_Load);
      // Only Save gets a handler; Cancel closes the dialog through the DialogResult and
      // CancelButton set in InitializeComponent.
      this.addButton.Click += new EventHandler(addButton_Click);
    }


    private void Credentials_Load(Object sender, EventArgs e)
    {
      //Check if we are editing existing Credentials
      if (_credentialsName != null)
      {
        string username;
        string password;

        // If the name is no longer in the xml, username and password come back null and the boxes
        // stay empty.
        new vmrunGUIXmlWrapper(_guiXmlPath).GetCredentials(_credentialsName, out username, out password);

        nameTextBox.Text = _credentialsName;
        usernameTextBox.Text = username;
        passwordTextBox.Text = password;
      }
    }


    /// <summary>
    /// The name and username are stored trimmed but the password as typed, so spaces around it are
    /// kept.
    /// </summary>
    private void addButton_Click(Object sender, EventArgs e)
    {
      //if the form is valid, then save the information
      if (ValidateForm())
      {
        //Create an object for vmrunGUI.xml
        vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

        //Add the Credentials, or change the ones being edited
        mygui.SetCredentials(_credentialsName, nameTextBox.Text.Trim(), usernameTextBox.Text.Trim(), passwordTextBox.Text);

        //Save the xml
        mygui.SaveXml();

        // Kept trimmed, as SetCredentials stored it, so CredentialsName gives the name the entry
        // is now under.
        _credentialsName = nameTextBox.Text.Trim();

        //Set the return value to ok
        DialogResult = System.Windows.Forms.DialogResult.OK;

        Close();
      }
    }


    /// <summary>
    /// Keeping the edited name passes, but an empty name or one held by other Credentials fails;
    /// e.g. editing "admin" and typing "admin " passes after trimming, while renaming to an
    /// existing "root" fails. The comparison is case-sensitive.
    /// </summary>
    private bool ValidateForm()
    {
      //clear the ErrorProvider
      ep.Clear();

      //Check a name has been specified that no other Credentials use
      if (nameTextBox.Text.Trim().Length == 0 || (nameTextBox.Text.Trim() != _credentialsName && new vmrunGUIXmlWrapper(_guiXmlPath).GetCredentialsNames().Contains(nameTextBox.Text.Trim())))
      {
        ep.SetError(nameTextBox, "Please specify a unique name for these Credentials.");
        // Checking stops at the first failure, so only one error shows at a time and focus goes to
        // that box.
        nameTextBox.Select();
        return false;
      }

      //Check a username has been specified
      if (usernameTextBox.Text.Trim().Length == 0)
      {
        ep.SetError(usernameTextBox, "Please specify a username.");
        usernameTextBox.Select();
        return false;
      }

      // The password may be empty.
      return true;
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.nameTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.usernameTextBox = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.passwordTextBox = new System.Windows.Forms.TextBox();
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
      this.label2.Size = new System.Drawing.Size(71, 16);
      this.label2.TabIndex = 11;
      this.label2.Text = "Username:";
      // 
      // usernameTextBox
      // 
      this.usernameTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.usernameTextBox.ForeColor = System.Drawing.Color.Blue;
      this.usernameTextBox.Location = new System.Drawing.Point(109, 42);
      this.usernameTextBox.Name = "usernameTextBox";
      this.usernameTextBox.Size = new System.Drawing.Size(277, 23);
      this.usernameTextBox.TabIndex = 1;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(13, 75);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(68, 16);
      this.label3.TabIndex = 12;
      this.label3.Text = "Password:";
      // 
      // passwordTextBox
      // 
      this.passwordTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.passwordTextBox.ForeColor = System.Drawing.Color.Blue;
      this.passwordTextBox.Location = new System.Drawing.Point(109, 72);
      this.passwordTextBox.Name = "passwordTextBox";
      this.passwordTextBox.PasswordChar = '*';
      this.passwordTextBox.Size = new System.Drawing.Size(277, 23);
      this.passwordTextBox.TabIndex = 2;
      // 
      // addButton
      // 
      this.addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.addButton.Location = new System.Drawing.Point(131, 111);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(75, 25);
      this.addButton.TabIndex = 3;
      this.addButton.Text = "Save";
      this.addButton.UseVisualStyleBackColor = true;
      // 
      // canButton
      // 
      this.canButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.canButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.canButton.Location = new System.Drawing.Point(221, 111);
      this.canButton.Name = "canButton";
      this.canButton.Size = new System.Drawing.Size(75, 25);
      this.canButton.TabIndex = 4;
      this.canButton.Text = "Cancel";
      this.canButton.UseVisualStyleBackColor = true;
      // 
      // Credentials
      // 
      this.AcceptButton = this.addButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.canButton;
      this.ClientSize = new System.Drawing.Size(427, 148);
      this.Controls.Add(this.canButton);
      this.Controls.Add(this.addButton);
      this.Controls.Add(this.passwordTextBox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.usernameTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.nameTextBox);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.MaximizeBox = false;
      this.Name = "Credentials";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Credentials";
      this.ResumeLayout(false);
      this.PerformLayout();

    }


  }
}
