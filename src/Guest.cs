using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

namespace Welsavio
{
  /// <summary>
  /// Dialog for adding or editing one Guest entry in the gui xml. When hostName is null the dialog
  /// adds a new Guest; otherwise it edits the Guest stored under vmxPath and hostName.
  /// </summary>
  public class Guest : Form
  {
    private BackgroundWorker listGuestThread;
    private ComboBox hostComboBox;
    private Label label1;
    private Button canButton;
    private Button addButton;
    private Label label2;
    private TextBox nameTextBox;
    private ComboBox vmxComboBox;
    private Label label3;
    private Label label4;
    private Button browseButton;
    private Button newCredentialsButton;
    private ComboBox credentialsComboBox;
    private Label label6;
    private ComboBox descriptionComboBox;
    private string _guiXmlPath = null;
    private string _vmxPath = null;
    private string _hostName = null;
    private string _vmrunPath = null;
    private ErrorProvider ep = new ErrorProvider();

    private System.ComponentModel.IContainer components = null;




    public Guest(string vmxPath, string hostName, string guiXmlPath, string vmrunPath)
    {
      // This call is required by the designer.
      InitializeComponent();

      //Define Globals
      _guiXmlPath = guiXmlPath;
      _vmxPath = vmxPath;
      _hostName = hostName;
      _vmrunPath = vmrunPath;

      //Event Handlers
      this.Load += new EventHandler(AddGuest_Load);
      this.addButton.Click += new EventHandler(addButton_Click);
      this.hostComboBox.SelectedIndexChanged += new EventHandler(hostComboBox_SelectedIndexChanged);
      this.vmxComboBox.SelectedIndexChanged += new EventHandler(vmxComboBox_SelectedIndexChanged);
      this.browseButton.Click += new EventHandler(browseButton_Click);
      this.newCredentialsButton.Click += new EventHandler(newCredentialsButton_Click);
    }


    private void newCredentialsButton_Click(Object sender, EventArgs e)
    {
      //Create an instence of the Credentials Editor
      //We pass the gui xml path only, which means we don't request that the form open in Edit mode.
      Credentials myCredentials = new Credentials(null, _guiXmlPath);

      //Check the user actually saved an entry
      if (myCredentials.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        //Update the credentials combo box
        UpdateCredentialsList();
        //Select the newly created item
        credentialsComboBox.Text = myCredentials.CredentialsName;
      }

      //A dialog shown with ShowDialog is not disposed when it closes
      myCredentials.Dispose();
    }


    private void browseButton_Click(Object sender, EventArgs e)
    {
      //Create the OpenFileDialog object
      OpenFileDialog browseDialog = new OpenFileDialog();

      //Configure the options we want for the OpenFileDialog
      browseDialog.CheckFileExists = true;
      browseDialog.CheckPathExists = true;
      browseDialog.DefaultExt = "vmx";
      browseDialog.Filter = "VMware Virtual Machine|*.vmx";
      browseDialog.Multiselect = false;

      //Check the user clicked Open
      if (browseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        vmxComboBox.Text = browseDialog.FileName;
        AutoGuessGuestName();
      }
    }


    private void vmxComboBox_SelectedIndexChanged(Object sender, EventArgs e)
    {
      //Guess the name of the Guest
      AutoGuessGuestName();
    }


    /// <summary>
    /// The name is filled only while the name box is blank or whitespace, so a name the user typed
    /// is never overwritten. The check for ".vmx" is case sensitive.
    /// </summary>
    private void AutoGuessGuestName()
    {
      //Auto guess the name of the Guest
      if (String.IsNullOrEmpty(nameTextBox.Text) || nameTextBox.Text.Trim().Length == 0)
      {
        // Example: "C:\VMs\Web01\Web01.vmx" gives "Web01". The text after the last \ or / is taken
        // and ".vmx" is removed.
        if (vmxComboBox.Text.EndsWith(".vmx"))
        {
          //Get the file name of the vmx file
          nameTextBox.Text = vmxComboBox.Text.Substring(vmxComboBox.Text.LastIndexOfAny(new char[] { '\\', '/' }) + 1).Replace(".vmx", String.Empty);
          
          //Seems I need the following line because the sytem is still registering the text as changing
          descriptionComboBox.Select();
        }
      }
    }


    private void hostComboBox_SelectedIndexChanged(Object sender, EventArgs e)
    {
      if (listGuestThread != null)
      {
        // Cancelling only sets a flag, and DoWork never checks it. An earlier worker still runs
        // to its end, but RunWorkerCompleted drops its results.
        listGuestThread.CancelAsync();
      }

      listGuestThread = new BackgroundWorker();
      listGuestThread.DoWork += new DoWorkEventHandler(listGuestThread_DoWork);
      listGuestThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(listGuestThread_RunWorkerCompleted);
      listGuestThread.WorkerSupportsCancellation = true;
      listGuestThread.RunWorkerAsync();

      // The list is cleared on the UI thread, before the new worker's results are added.
      this.vmxComboBox.Items.Clear();
    }


    /// <summary>
    /// This runs after DoWork and reads the guests list that DoWork handed on when vmrun succeeded.
    /// The combo box was already cleared when the host changed.
    /// </summary>
    private void listGuestThread_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
    {
      //Only the worker of the Host selected now fills the list, while the dialog is still open
      if (sender != listGuestThread || !this.Visible)
      {
        return;
      }

      //Tell the user why the list stays empty
      if (e.Error != null)
      {
        MessageBox.Show(e.Error.Message, "Could Not List Guests", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      ArrayList guests = (ArrayList)e.Result;

      //vmrun puts "Total running VMs: xxxx" at the start of its results which we don't want in our list
      if (guests != null)
      {
        // The first line of vmrun output is a header, so the list is only filled when at least one
        // line follows it. A result with just the header adds nothing.
        if (guests.Count > 1)
        {
          // This drops the header line before the remaining entries are added as vmx paths.
          guests.RemoveAt(0);

          foreach (string guest in guests)
          {
            AddItemToComboBox(ref vmxComboBox, guest);
          }
        }
      }
    }


    /// <summary>
    /// This runs on a worker thread, so every control read goes through GetComboBoxTextProperty. It
    /// first tries listRegisteredVM and falls back to list only when that fails, and each attempt
    /// waits up to 30 seconds.
    /// </summary>
    private void listGuestThread_DoWork(Object sender, DoWorkEventArgs e)
    {
      //Each worker keeps its own results, so an earlier worker can't change them
      ArrayList guests = null;
      bool listVMReturn = false;
      string username = null;
      string password = null;
      int rc;

      //Create an object for vmrunGUI.xml
      vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

      //Get the Credentials of the Host
      mygui.GetCredentials(mygui.GetHostChildNodeInnerText(GetComboBoxTextProperty(ref hostComboBox), "credentials"), out username, out password);

      //Create new vmrun wrapper object
      vmrunCLIWrapper listGuestCLI = new vmrunCLIWrapper(_vmrunPath,
                                          mygui.GetHostChildNodeInnerText(GetComboBoxTextProperty(ref hostComboBox), "type"),
                                          mygui.GetHostChildNodeInnerText(GetComboBoxTextProperty(ref hostComboBox), "arguments"),
                                          username,
                                          password,
                                          null, null,
                                          "listRegisteredVM");

      //Wait for vmrun to return a reply or timeout after 30 seconds
      listVMReturn = listGuestCLI.ExecuteCommand(30, out guests, out rc);

      //Check if the listRegisteredVM command fails
      if (!listVMReturn)
      {
        //Create new vmrun wrapper object
        listGuestCLI = new vmrunCLIWrapper(_vmrunPath,
                                           mygui.GetHostChildNodeInnerText(GetComboBoxTextProperty(ref hostComboBox), "type"),
                                           mygui.GetHostChildNodeInnerText(GetComboBoxTextProperty(ref hostComboBox), "arguments"),
                                           username,
                                           password,
                                           null, null,
                                           "list");

        //Wait for vmrun to return a reply or timeout after 30 seconds
        listVMReturn = listGuestCLI.ExecuteCommand(30, out guests, out rc);
      }

      //Hand the list on to RunWorkerCompleted, only when vmrun succeeded
      e.Result = listVMReturn ? guests : null;
    }


    private void addButton_Click(Object sender, EventArgs e)
    {
      //if the form is valid, then save the information
      if (ValidateForm())
      {
        //Create an object for vmrunGUI.xml
        vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

        //See if the _hostName is null, if so this is a new Guest being added, so don't worry about removing
        //and existing guest. Otherwise we need to remove the guest first.
        if (_hostName != null)
        {
          // In edit mode the old entry is removed before the new one is added. This lets a changed
          // host or vmx path replace the entry instead of duplicating it.
          mygui.RemoveGuest(_vmxPath, _hostName);
        }

        //Add the Guest
        mygui.AddGuest(nameTextBox.Text.Trim(), hostComboBox.Text, vmxComboBox.Text.Trim(), descriptionComboBox.Text.Trim(), credentialsComboBox.Text);

        //Save the xml
        mygui.SaveXml();

        //Set the return value to ok
        DialogResult = System.Windows.Forms.DialogResult.OK;

        Close();
      }
    }


    private void AddGuest_Load(Object sender, EventArgs e)
    {
      //Load the Credentials
      UpdateCredentialsList();
      //Load the OS List
      UpdateOSList();

      //Get a list of Host Names
      foreach (string host in new vmrunGUIXmlWrapper(_guiXmlPath).GetHostNames())
      {
        // The host list is filled before the edit values are set, because hostComboBox is a
        // DropDownList and its Text can only select an item that already exists.
        hostComboBox.Items.Add(host);
      }

      //Check if we are editing an existing Guest
      if (_hostName != null)
      {
        //Create an object for vmrunGUI.xml
        vmrunGUIXmlWrapper mygui = new vmrunGUIXmlWrapper(_guiXmlPath);

        //Select the correct host
        hostComboBox.Text = _hostName;

        //Set the vmx path
        vmxComboBox.Text = _vmxPath;

        //Get the name of the Guest and set it
        nameTextBox.Text = mygui.GetGuestChildNodeInnerText(_vmxPath, _hostName, "name");

        //Get the Description
        descriptionComboBox.Text = mygui.GetGuestChildNodeInnerText(_vmxPath, _hostName, "description");

        //Get the Credentials for the Guest
        credentialsComboBox.Text = mygui.GetGuestChildNodeInnerText(_vmxPath, _hostName, "credentials");
      }
      else
      {
        //See if there is only one Host in the list
        if (hostComboBox.Items.Count == 1)
        {
          //They is only only one Host in the list, so select it by default
          hostComboBox.SelectedIndex = 0;
        }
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

      //Check a host has been selected
      if (hostComboBox.SelectedIndex == -1)
      {
        ep.SetError(hostComboBox, "Please specify which Host the Guest is associated with.");
        hostComboBox.Select();
        return false;
      }

      //Check if a vmx path has been specified, also check for uniqueness if it has
      if (String.IsNullOrEmpty(vmxComboBox.Text) || vmxComboBox.Text.Trim().Length == 0 || ((_vmxPath != null && _vmxPath == vmxComboBox.Text && _hostName != null && _hostName == hostComboBox.Text) == false && new vmrunGUIXmlWrapper(_guiXmlPath).GuestExists(vmxComboBox.Text, hostComboBox.Text)))
      {
        ep.SetError(vmxComboBox, "Please specify a unique VMX path.");
        vmxComboBox.Select();
        return false;
      }

      //Check the vmx file ends with .vmx
      if (!vmxComboBox.Text.Trim().ToLower().EndsWith(".vmx"))
      {
        ep.SetError(vmxComboBox, "This path must end with .vmx.");
        vmxComboBox.Select();
        return false;
      }

      //Check a name has been specified
      if (String.IsNullOrEmpty(nameTextBox.Text) || nameTextBox.Text.Trim().Length == 0)
      {
        ep.SetError(nameTextBox, "Please specify a name for this Guest.");
        nameTextBox.Select();
        return false;
      }

      //Check Credentials have been selected
      if (credentialsComboBox.SelectedIndex == -1)
      {
        ep.SetError(credentialsComboBox, "Please specify the Guest Credentials that should be used when managing the Guests operating system.");
        credentialsComboBox.Select();
        return false;
      }

      return true;
    }


    //This function will be called by other threads, so invoke and get the value safely
    private string GetComboBoxTextProperty(ref ComboBox cb)
    {
      // On the UI thread the text is read directly. From a worker thread the call is marshalled
      // with a blocking Invoke.
      if (!this.InvokeRequired)
      {
        return cb.Text;
      }
      else
      {
        return Convert.ToString(this.Invoke(new GetComboBoxTextPropertyDelegate(GetComboBoxTextProperty), cb));
      }
    }
    private delegate string GetComboBoxTextPropertyDelegate(ref ComboBox cb);


    //This function will be called by other threads, so invoke and set the value safely
    private void AddItemToComboBox(ref ComboBox cb, string item)
    {
      // Items may only be added on the UI thread, so calls from other threads are marshalled with
      // a blocking Invoke.
      if (!this.InvokeRequired)
      {
        cb.Items.Add(item);
      }
      else
      {
        this.Invoke(new AddItemToComboBoxDelegate(AddItemToComboBox), cb, item);
      }
    }
    private delegate void AddItemToComboBoxDelegate(ref ComboBox cb, string item);


    private void UpdateCredentialsList()
    {
      //Clear the Credentials list
      credentialsComboBox.Items.Clear();

      //Loop through each of the Credentials names and populate the combo box
      foreach (string credentials in new vmrunGUIXmlWrapper(_guiXmlPath).GetCredentialsNames())
      {
        credentialsComboBox.Items.Add(credentials);
      }
    }


    private void UpdateOSList()
    {
      //Clear the OS list
      descriptionComboBox.Items.Clear();

      //Loop through each of the suggested OS names and populate the combo box
      foreach (string OS in new vmrunInfoXmlWrapper().GetSuggestedOSs())
      {
        descriptionComboBox.Items.Add(OS);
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


    private void InitializeComponent()
    {
      this.hostComboBox = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.canButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.nameTextBox = new System.Windows.Forms.TextBox();
      this.vmxComboBox = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.browseButton = new System.Windows.Forms.Button();
      this.newCredentialsButton = new System.Windows.Forms.Button();
      this.credentialsComboBox = new System.Windows.Forms.ComboBox();
      this.label6 = new System.Windows.Forms.Label();
      this.descriptionComboBox = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // hostComboBox
      // 
      this.hostComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.hostComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.hostComboBox.ForeColor = System.Drawing.Color.Blue;
      this.hostComboBox.FormattingEnabled = true;
      this.hostComboBox.Location = new System.Drawing.Point(109, 12);
      this.hostComboBox.Name = "hostComboBox";
      this.hostComboBox.Size = new System.Drawing.Size(277, 23);
      this.hostComboBox.TabIndex = 0;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 15);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(38, 16);
      this.label1.TabIndex = 2;
      this.label1.Text = "Host:";
      // 
      // canButton
      // 
      this.canButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.canButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.canButton.Location = new System.Drawing.Point(322, 169);
      this.canButton.Name = "canButton";
      this.canButton.Size = new System.Drawing.Size(75, 25);
      this.canButton.TabIndex = 8;
      this.canButton.Text = "Cancel";
      this.canButton.UseVisualStyleBackColor = true;
      // 
      // addButton
      // 
      this.addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.addButton.Location = new System.Drawing.Point(232, 169);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(75, 25);
      this.addButton.TabIndex = 7;
      this.addButton.Text = "Save";
      this.addButton.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(13, 75);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(46, 16);
      this.label2.TabIndex = 10;
      this.label2.Text = "Name:";
      // 
      // nameTextBox
      // 
      this.nameTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.nameTextBox.ForeColor = System.Drawing.Color.Blue;
      this.nameTextBox.Location = new System.Drawing.Point(109, 72);
      this.nameTextBox.Name = "nameTextBox";
      this.nameTextBox.Size = new System.Drawing.Size(277, 23);
      this.nameTextBox.TabIndex = 3;
      // 
      // vmxComboBox
      // 
      this.vmxComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.vmxComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.vmxComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.vmxComboBox.ForeColor = System.Drawing.Color.Blue;
      this.vmxComboBox.FormattingEnabled = true;
      this.vmxComboBox.Location = new System.Drawing.Point(109, 42);
      this.vmxComboBox.Name = "vmxComboBox";
      this.vmxComboBox.Size = new System.Drawing.Size(415, 23);
      this.vmxComboBox.TabIndex = 1;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(13, 45);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(68, 16);
      this.label3.TabIndex = 11;
      this.label3.Text = "VMX Path:";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(13, 104);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(76, 16);
      this.label4.TabIndex = 14;
      this.label4.Text = "Description:";
      // 
      // browseButton
      // 
      this.browseButton.Location = new System.Drawing.Point(542, 41);
      this.browseButton.Name = "browseButton";
      this.browseButton.Size = new System.Drawing.Size(75, 25);
      this.browseButton.TabIndex = 2;
      this.browseButton.Text = "Browse";
      this.browseButton.UseVisualStyleBackColor = true;
      // 
      // newCredentialsButton
      // 
      this.newCredentialsButton.Location = new System.Drawing.Point(404, 130);
      this.newCredentialsButton.Name = "newCredentialsButton";
      this.newCredentialsButton.Size = new System.Drawing.Size(75, 25);
      this.newCredentialsButton.TabIndex = 6;
      this.newCredentialsButton.Text = "New";
      this.newCredentialsButton.UseVisualStyleBackColor = true;
      // 
      // credentialsComboBox
      // 
      this.credentialsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.credentialsComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.credentialsComboBox.ForeColor = System.Drawing.Color.Blue;
      this.credentialsComboBox.FormattingEnabled = true;
      this.credentialsComboBox.Location = new System.Drawing.Point(109, 130);
      this.credentialsComboBox.Name = "credentialsComboBox";
      this.credentialsComboBox.Size = new System.Drawing.Size(277, 23);
      this.credentialsComboBox.TabIndex = 5;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(13, 133);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(77, 16);
      this.label6.TabIndex = 15;
      this.label6.Text = "Credentials:";
      // 
      // descriptionComboBox
      // 
      this.descriptionComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.descriptionComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.descriptionComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.descriptionComboBox.ForeColor = System.Drawing.Color.Blue;
      this.descriptionComboBox.FormattingEnabled = true;
      this.descriptionComboBox.Location = new System.Drawing.Point(109, 101);
      this.descriptionComboBox.Name = "descriptionComboBox";
      this.descriptionComboBox.Size = new System.Drawing.Size(277, 23);
      this.descriptionComboBox.TabIndex = 4;
      // 
      // Guest
      // 
      this.AcceptButton = this.addButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.canButton;
      this.ClientSize = new System.Drawing.Size(629, 206);
      this.Controls.Add(this.descriptionComboBox);
      this.Controls.Add(this.newCredentialsButton);
      this.Controls.Add(this.credentialsComboBox);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.browseButton);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.vmxComboBox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.nameTextBox);
      this.Controls.Add(this.canButton);
      this.Controls.Add(this.addButton);
      this.Controls.Add(this.hostComboBox);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
      this.MaximizeBox = false;
      this.Name = "Guest";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Add Guest";
      this.ResumeLayout(false);
      this.PerformLayout();

    }


  }
}
