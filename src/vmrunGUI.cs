/*
 * The main window that manages hosts, guests and credentials stored in an XML data file and runs
 * vmrun commands against the guests the user checks. A real run executes vmrun once per checked
 * guest and colours each run's output by its return code. A simulated run writes a Windows command
 * script to the console instead. Command runs use a worker thread, and a second thread polls every
 * host with "list" to set each guest's state icon. Both threads reach controls only through the
 * Invoke-based helpers. They share nextUpdateGuestStatusTime: setting it to now asks the poller
 * for an immediate refresh, while the poller pushes it one interval ahead after each pass.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.Collections;

namespace Welsavio
{
	/// <summary>
	/// The form's controls belong to the UI thread. ExecuteCommand and UpdateGuestStatus run on
	/// other threads and must go through the Invoke helpers further down to read or change them.
	/// </summary>
	public class vmrunGUI : System.Windows.Forms.Form
	{
		/// <summary>
		/// The name of the vmrunGUI XML data file (vmrunGUI.xml)
		/// </summary>
		private const string vmrunGUIXmlName = "vmrunGUI.xml";

		/// <summary>
		/// The format for Hour, Minutes, and Seconds from a DateTime structure (HH:mm:ss)
		/// </summary>
		private const string dateToStringFormat = "HH:mm:ss";

		/// <summary>
		/// The index image (and guest state) of a powered on guest
		/// </summary>
		private const int guestOnImageIndex = 0;

		/// <summary>
		/// The index image (and guest state) of a powered off guest
		/// </summary>
		private const int guestOffImageIndex = 1;

		/// <summary>
		/// The index image (and guest state) of a suspended guest
		/// </summary>
		private const int guestSuspendedImageIndex = 2;

		/// <summary>
		/// The index image (and guest state) of an unknown guest status e.g. vmrun command failed
		/// </summary>
		private const int guestWarningIconIndex = 3;
		 
		/// <summary>
		/// The vmrun process execution timeout value (in seconds)
		/// </summary>
		private int vmrunProcessTimeoutSeconds = 60;
		
		/// <summary>
		/// The how often to check for changes to the state of managed Guests (in seconds) 
		/// </summary>
		private int guestStateUpdateIntervalSeconds = 60;
		
		/// <summary>
		/// The ContextMenu used in Managed and Guest ListView's
		/// </summary>
		private System.Windows.Forms.ContextMenu rightClickMenu;
		
		/// <summary>
		/// A Thread to run the selected vmrun command against all selected Guests
		/// </summary>
		private System.Threading.Thread executeCommandThread;
		
		/// <summary>
		/// A Thread to update the state of Guests in the Guest ListView
		/// </summary>
		private System.Threading.Thread updateGuestStatusThread;
		
		/// <summary>
		/// The ListView-Column sorting object for the Guests ListView
		/// </summary>
		private ListViewColumnSorter guestColumnSorter;
		
		/// <summary>
		/// The ListView-Column sorting object for the Managed Guests ListView
		/// </summary>
		private ListViewColumnSorter managedGuestColumnSorter;
		
		/// <summary>
		/// The ListView-Column sorting object for the Managed Hosts ListView
		/// </summary>
		private ListViewColumnSorter managedHostColumnSorter;
		
		/// <summary>
		/// The ListView-Column sorting object for the Managed Credentials ListView
		/// </summary>
		private ListViewColumnSorter managedCredentialsColumnSorter;
		
		/// <summary>
		/// The ImageList object containing each GuestState image to use in the Guest ListView
		/// </summary>
		private System.Windows.Forms.ImageList guestStateImages = new System.Windows.Forms.ImageList();
		
		/// <summary>
		/// Stores the path to vmrunGUI.xml (for XML manipulation)	
		/// </summary>
		private string vmrunGUIXmlPath = null;
		
		/// <summary>
		/// Stores the ToolTip object for displaying the help for the selected vmrun command
		/// </summary>
		private System.Windows.Forms.ToolTip tt = null;

		/// <summary>
		/// The colour for normal text in the Console RichTextBox
		/// </summary>
		private Color outputNormalColour = Color.Blue;
		
		/// <summary>
		/// The colour for output text on command completion (vmrun returned 0)
		/// </summary>
		private Color outputSuccessColour = Color.Green;
		
		/// <summary>
		/// The colour for output text on command failure (vmrun returned something other than 0) e.g. vmrun reported an error
		/// </summary>
		private Color outputFailureColour = Color.Red;

		/// <summary>
		/// The last vmrun command category selected e.g. Virtual Machine Commands
		/// </summary>
		private string lastCategory = null;

		/// <summary>
		/// The last vmrun command selected e.g. snapshot
		/// </summary>
		private string lastCommand = null;
		
		/// <summary>
		/// The kind of content held in the console (a command script or rich text output)
		/// </summary>
		private enum ConsoleOutputType { Script, RichTextFile };
		
		/// <summary>
		/// The variable used to specify the type of file to be created when saving output from vmrunGUI Console
		/// </summary>
		private ConsoleOutputType outputType = ConsoleOutputType.RichTextFile;
		
		/// <summary>
		/// Stores the DateTime at which the Guest's state will get updated by UpdateGuestStateThread
		/// </summary>
		private DateTime nextUpdateGuestStatusTime = new DateTime(1980, 3, 31);
		
		#region "GUI Stuff"
		
		//Objects
		private System.Windows.Forms.TabPage guestTabPage;
		private System.Windows.Forms.TabPage outputTabPage;
		/// <summary>
		/// Columns are 0 name, 1 description and 2 host name, and each item's Tag holds the guest's
		/// vmx path. GetSelectedGuests, GetGuests, the context menu and the state-image matching
		/// all read these fixed positions.
		/// </summary>
		private System.Windows.Forms.ListView guestListView;
		private System.Windows.Forms.ColumnHeader guestColumnHeader;
		private System.Windows.Forms.ColumnHeader hostColumnHeader;
		private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
		private System.Windows.Forms.ComboBox commandComboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button simulateButton;
		private System.Windows.Forms.Button executeButton;
		private System.Windows.Forms.Button closeButton;
		/// <summary>
		/// Tab order is 0 Guest Management, 1 Console and 2 Configuration. ExecuteCommand selects
		/// index 1 to show the console, so moving tabs changes which page it brings forward.
		/// </summary>
		private System.Windows.Forms.TabControl mainTabControl;
		private System.Windows.Forms.TabPage optionsTabPage;
		/// <summary>
		/// Read-only, and it holds either a run log or a generated script. outputType records which
		/// of the two it holds, and saveConsoleButton_Click uses that to choose the file format.
		/// </summary>
		private System.Windows.Forms.RichTextBox consoleRichTextBox;
		private System.Windows.Forms.Button clearConsoleButton;
		private System.Windows.Forms.Button saveConsoleButton;
		private System.Windows.Forms.Button selectAllButton;
		private System.Windows.Forms.Button vmrunBrowseButton;
		private System.Windows.Forms.TextBox vmrunPathTextBox;
		private System.Windows.Forms.Label label2;
		private Panel optionsPanel;
		private GroupBox groupBox1;
		private GroupBox groupBox5;
		private TabControl managedObjectTabControl;
		private System.Windows.Forms.TabPage managedHostsTabPage;
		private ListView managedHostListView;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private System.Windows.Forms.Button removeHostButton;
		private System.Windows.Forms.Button editHostButton;
		private System.Windows.Forms.Button addHostButton;
		private System.Windows.Forms.TabPage managedGuestsTabPage;
		/// <summary>
		/// Columns are 0 name and 1 host, and Tag holds the vmx path. The host sits in column 1
		/// here but in column 2 in guestListView.
		/// </summary>
		private ListView managedGuestListView;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private System.Windows.Forms.Button removeGuestButton;
		private System.Windows.Forms.Button editGuestButton;
		private System.Windows.Forms.Button addGuestButton;
		private System.Windows.Forms.ComboBox categoryComboBox;
		private System.Windows.Forms.Label label3;
		private TabPage managedCredentialsTabPage;
		/// <summary>
		/// Columns are 0 credentials name and 1 username. Passwords are read from the XML file but
		/// never placed in the list.
		/// </summary>
		private ListView managedCredentialsListView;
		private ColumnHeader columnHeader5;
		private Button removeCredentialsButton;
		private Button editCredentialsButton;
		private Button addCredentialsButton;
		private ColumnHeader columnHeader6;
		private System.Windows.Forms.Button abortButton;
		
		private System.ComponentModel.IContainer components = null;

		#endregion "GUI Stuff"

		/// <summary>
		/// InitializeComponent must run first, because every control field is null until it does.
		/// Only then can the sizes, sorters, image list and handlers below be attached.
		/// </summary>
		public vmrunGUI()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Apply the initial heights for the following controls.
			managedHostListView.Height = 187;
			managedGuestListView.Height = 187;
			managedCredentialsListView.Height = 187;
			
			// Set the ListViewItemSorter to the ListViewColumnSorter we just created above
			guestColumnSorter = new ListViewColumnSorter();
			// Each ListView gets its own sorter instance, so each list remembers its own sort
			// column and direction.
			guestListView.ListViewItemSorter = guestColumnSorter;
			
			// Set the ListViewItemSorter to the ListViewColumnSorter we just created above
			managedGuestColumnSorter = new ListViewColumnSorter();
			managedGuestListView.ListViewItemSorter = managedGuestColumnSorter;
			
			// Set the ListViewItemSorter to the ListViewColumnSorter we just created above
			managedHostColumnSorter = new ListViewColumnSorter();
			managedHostListView.ListViewItemSorter = managedHostColumnSorter;
			
			// Set the ListViewItemSorter to the ListViewColumnSorter we just created above
			managedCredentialsColumnSorter = new ListViewColumnSorter();
			managedCredentialsListView.ListViewItemSorter = managedCredentialsColumnSorter;

			// Only create the ImageList once on load, not every time UpdateUI runs
			guestStateImages.Images.Add(new Bitmap(Properties.Resources.vm_power_on_Image));
			// The order of these adds fixes the image indexes: power on is 0 (guestOnImageIndex),
			// power off 1, suspended 2 and the help image 3 (guestWarningIconIndex). Reordering
			// them would make UpdateGuestStateImages show the wrong icons.
			guestStateImages.Images.Add(new Bitmap(Properties.Resources.vm_power_off_Image));
			guestStateImages.Images.Add(new Bitmap(Properties.Resources.vm_suspended_Image));
			guestStateImages.Images.Add(new Bitmap(Properties.Resources.Help_Image));
			guestListView.SmallImageList = guestStateImages;

   			// Show vmrunGUI version in the Form title bar	
			this.Text = String.Format("vmrunGUI ({0}.{1}.{2} BETA) - http://home.projects.example/", Assembly.GetExecutingAssembly().GetName().Version.Major, Assembly.GetExecutingAssembly().GetName().Version.Minor, Assembly.GetExecutingAssembly().GetName().Version.Build);
			
			// Event handlers are attached here rather than in InitializeComponent. A handler that
			// is not listed here never runs, even if its method exists.
			this.Load += new System.EventHandler(this.vmrunGUI_Load);
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			this.vmrunBrowseButton.Click += new System.EventHandler(this.vmrunBrowseButton_Click);
			this.addHostButton.Click += new System.EventHandler(this.addHostButton_Click);
			this.editHostButton.Click += new System.EventHandler(this.editHostButton_Click);
			this.removeHostButton.Click += new System.EventHandler(this.removeHostButton_Click);
			this.addGuestButton.Click += new System.EventHandler(this.addGuestButton_Click);
			this.editGuestButton.Click += new System.EventHandler(this.editGuestButton_Click);
			this.removeGuestButton.Click += new System.EventHandler(this.removeGuestButton_Click);
			this.addCredentialsButton.Click += new System.EventHandler(this.addCredentialsButton_Click);
			this.editCredentialsButton.Click += new System.EventHandler(this.editCredentialsButton_Click);
			this.removeCredentialsButton.Click += new System.EventHandler(this.removeCredentialsButton_Click);
			this.managedGuestListView.SelectedIndexChanged += new System.EventHandler(this.managedGuestsListView_SelectedIndexChanged);
			this.managedHostListView.SelectedIndexChanged += new System.EventHandler(this.managedHostsListView_SelectedIndexChanged);
			this.managedGuestListView.DoubleClick += new System.EventHandler(this.managedGuestsListView_DoubleClick);
			this.managedHostListView.DoubleClick += new System.EventHandler(this.managedHostsListView_DoubleClick);
			this.managedCredentialsListView.SelectedIndexChanged += new System.EventHandler(this.managedCredentialsListView_SelectedIndexChanged);
			this.managedCredentialsListView.DoubleClick += new System.EventHandler(this.managedCredentialsListView_DoubleClick);
			this.selectAllButton.Click += new System.EventHandler(this.selectAllButton_Click);			
			this.categoryComboBox.SelectedIndexChanged += new System.EventHandler(categoryComboBox_SelectedIndexChanged);
			this.commandComboBox.SelectedIndexChanged += new System.EventHandler(this.commandComboBox_SelectedIndexChanged);
			// ItemChecked fires once for every item whose check state changes, so "Select All"
			// over N items rebuilds the category list N times.
			this.guestListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(guestListView_ItemChecked);
			this.commandComboBox.MouseHover += new System.EventHandler(commandComboBox_MouseHover);
			this.executeButton.Click += new System.EventHandler(this.executeButton_Click);
			this.simulateButton.Click += new System.EventHandler(this.simulateButton_Click);
			this.managedHostListView.MouseClick += new System.Windows.Forms.MouseEventHandler(managedHostListView_MouseClick);
			this.managedGuestListView.MouseClick += new System.Windows.Forms.MouseEventHandler(managedGuestListView_MouseClick);
			this.managedCredentialsListView.MouseClick += new System.Windows.Forms.MouseEventHandler(managedCredentialsListView_MouseClick);
			this.abortButton.Click += new System.EventHandler(abortButton_Click);
			// FormClosing stops the background threads so the process can exit after the window
			// closes.
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(vmrunGUI_FormClosing);
			this.clearConsoleButton.Click += new System.EventHandler(this.clearConsoleButton_Click);
			this.saveConsoleButton.Click += new System.EventHandler(this.saveConsoleButton_Click);
			this.guestListView.MouseClick += new System.Windows.Forms.MouseEventHandler(guestListView_MouseClick);
			this.guestListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.guestListView_ColumnClick);
			this.managedGuestListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.managedGuestListView_ColumnClick);
			this.managedHostListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.managedHostListView_ColumnClick);
			this.managedCredentialsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.managedCredentialsListView_ColumnClick);
			// TextChanged also fires when UpdateUI or the Browse button assigns the path, so the
			// checks below run on start-up as well as after browsing.
			this.vmrunPathTextBox.TextChanged += new EventHandler(vmrunPathTextBox_TextChanged);
		}
		
		/// <summary>
		/// Runs the installation checks for each new vmrun path: it passes the full path to
		/// CheckLatestVIXAPIInstalled and the folder that contains the file to
		/// ImplementationDirectoriesExist, with true as the second argument.
		/// </summary>
		private void vmrunPathTextBox_TextChanged(object sender, EventArgs e)
		{
			// Do this at Control event level in case the user clicks Browse, but clicks Cancel (when we don't
			// want any changes to be saved, warning notices to be displayed, etc...
			if (vmrunPathTextBox.Text != null)
			{
				vixInfoWrapper vixInfo = new vixInfoWrapper();
				vixInfo.CheckLatestVIXAPIInstalled(vmrunPathTextBox.Text);
				vixInfo.ImplementationDirectoriesExist(new FileInfo(vmrunPathTextBox.Text).DirectoryName, true);
			}
		}
		
		/// <summary>
		/// Clicking the column already being sorted flips its direction, while clicking another
		/// column sorts that one ascending. For example, two clicks on column 1 give ascending and
		/// then descending order. The other three ColumnClick handlers follow the same rule with
		/// their own sorter.
		/// </summary>
		private void managedCredentialsListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == managedCredentialsColumnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column...
				if (managedCredentialsColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
					managedCredentialsColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
				else
					managedCredentialsColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				managedCredentialsColumnSorter.SortColumn = e.Column;
				managedCredentialsColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			
			// Perform the sort with these new sort options.
			managedCredentialsListView.Sort();
		}
		
		/// <summary>
		/// Same toggle rule as the credentials list, applied to the hosts list and its sorter.
		/// </summary>
		private void managedHostListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == managedHostColumnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column...
				if (managedHostColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
					managedHostColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
				else
					managedHostColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				managedHostColumnSorter.SortColumn = e.Column;
				managedHostColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			
			// Perform the sort with these new sort options.
			managedHostListView.Sort();
		}
		
		/// <summary>
		/// Same toggle rule, applied to the managed guests list.
		/// </summary>
		private void managedGuestListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == managedGuestColumnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column...
				if (managedGuestColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
					managedGuestColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
				else
					managedGuestColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				managedGuestColumnSorter.SortColumn = e.Column;
				managedGuestColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			
			// Perform the sort with these new sort options.
			managedGuestListView.Sort();
		}
		
		/// <summary>
		/// Same toggle rule, applied to the main guest list. vmrunGUI_Load first sets it to column
		/// 0 ascending.
		/// </summary>
		private void guestListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == guestColumnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column...
				if (guestColumnSorter.Order == System.Windows.Forms.SortOrder.Ascending)
					guestColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
				else
					guestColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				guestColumnSorter.SortColumn = e.Column;
				guestColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
			}
			
			// Perform the sort with these new sort options.
			guestListView.Sort();
		}
		
		/// <summary>
		/// Builds a fresh context menu for the selected row on each right click. Edit and Remove
		/// entries target the guest, an Edit entry targets its host, and an Edit Credentials entry
		/// appears only when the guest has credentials. It reads SelectedItems[0], so it depends on
		/// the right click having selected a row. MultiSelect is off, so at most one row is
		/// selected.
		/// </summary>
		private void guestListView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Destroy any previous context menu...
				if (rightClickMenu != null)
					rightClickMenu.Dispose();
				
				// A new wrapper on each click reads the XML file as it is now, so the credentials
				// lookup sees edits made since the list was last built.
				vmrunGUIXmlWrapper xmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
				
				string guestName = guestListView.SelectedItems[0].SubItems[0].Text;
				string vmxPath = guestListView.SelectedItems[0].Tag.ToString();
				string host = guestListView.SelectedItems[0].SubItems[2].Text;
					
				XmlDocument xmlDocument = new XmlDocument();
				// Packs host and vmx path into one small XML string, because a menu item's Tag
				// carries a single value here. Setting InnerText escapes characters such as & or <
				// in either value, and EditGuestClick and RemoveGuestClick parse them back out
				// with the same XPath.
				xmlDocument.LoadXml("<tag><host /><vmx_path /></tag>");
				xmlDocument.SelectSingleNode("tag/host").InnerText = host;
				xmlDocument.SelectSingleNode("tag/vmx_path").InnerText = vmxPath;
				
				rightClickMenu = new System.Windows.Forms.ContextMenu();
				
				// Guest
				MenuItem guestMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0}", guestName), new System.EventHandler(this.EditGuestClick));
				// The Edit and Remove items share the same packed string, so both act on exactly
				// the guest that was right-clicked.
				guestMenuItem.Tag = xmlDocument.InnerXml;
				
				MenuItem removeGuestMenuItem = rightClickMenu.MenuItems.Add(String.Format("Remove {0}", guestName), new System.EventHandler(this.RemoveGuestClick));
				removeGuestMenuItem.Tag = xmlDocument.InnerXml;
				
				// Host
				MenuItem hostMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0} Host", host), new System.EventHandler(this.EditHostClick));
				hostMenuItem.Tag = host;
					
				// Credentials
				string credentials = xmlWrapper.GetGuestChildNodeInnerText(vmxPath, host, "credentials");
				// A null or whitespace-only credentials name leaves out the Edit Credentials
				// entry, so a guest without credentials gets three menu items.
				if (credentials != null && credentials.Trim().Length > 0)
				{
					MenuItem credentialsMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0} Credentials", credentials), new System.EventHandler(this.EditCredentialsClick));
					credentialsMenuItem.Tag = credentials;
				}					
				
				// Show the context menu...
				rightClickMenu.Show(guestListView, e.Location);
			}
		}
		
		/// <summary>
		/// Builds the credentials menu: Edit and Remove for the credentials set, then a "Hosts"
		/// submenu and a "Guests" submenu that list every host and guest using it, each with its
		/// own Edit and Remove. A submenu is added only when at least one user of that kind exists.
		/// </summary>
		private void managedCredentialsListView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Destroy any previous context menu...
				if (rightClickMenu != null)
					rightClickMenu.Dispose();
				
				vmrunGUIXmlWrapper xmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
				string credentials = managedCredentialsListView.SelectedItems[0].SubItems[0].Text;
				
				rightClickMenu = new System.Windows.Forms.ContextMenu();
				
				MenuItem editMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0}", credentials), new System.EventHandler(this.EditCredentialsClick));
				editMenuItem.Tag = credentials;
				
				MenuItem removeMenuItem = rightClickMenu.MenuItems.Add(String.Format("Remove {0}", credentials), new System.EventHandler(this.RemoveCredentialsClick));
				removeMenuItem.Tag = credentials;
				
				// Add Host(s) that also use the right-clicked Credentials...
				if (xmlWrapper.GetHostsByCredentials(credentials).Count > 0)
				{
					MenuItem hostsMenuItem = rightClickMenu.MenuItems.Add("Hosts");					
					// GetHostsByCredentials is called a second time here, so the file is queried
					// twice, once for the count and once to list the hosts.
					foreach(string host in xmlWrapper.GetHostsByCredentials(credentials))
					{	
						MenuItem hostMenuItem = hostsMenuItem.MenuItems.Add(host);
						
						MenuItem editHostMenuItem = hostMenuItem.MenuItems.Add("Edit", new System.EventHandler(this.EditHostClick));
						editHostMenuItem.Tag = host;
						
						MenuItem removeHostMenuItem = hostMenuItem.MenuItems.Add("Remove", new System.EventHandler(this.RemoveHostClick));
						removeHostMenuItem.Tag = host;
					}
				}
				
				// Add Guest(s) that also use the right-clicked Credentials...
				if (xmlWrapper.GetGuestsByCredentials(credentials).Length > 0)
				{
					MenuItem guestsMenuItem = rightClickMenu.MenuItems.Add("Guests");
					// Guests are identified by host and vmx path, so each one gets the same packed
					// XML tag that the guest-list menus use.
					foreach(vmrunGUIXmlWrapper.VMwareGuest vmwareGuest in xmlWrapper.GetGuestsByCredentials(credentials))
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.LoadXml("<tag><host /><vmx_path /></tag>");
						xmlDocument.SelectSingleNode("tag/host").InnerText = vmwareGuest.host;
						xmlDocument.SelectSingleNode("tag/vmx_path").InnerText = vmwareGuest.vmxPath;
						
						// The submenu label is the guest's "name" node, while the actions work
						// from the packed host and vmx path, so two guests with the same name stay
						// distinct.
						MenuItem guestMenuItem = guestsMenuItem.MenuItems.Add(String.Format("{0}", xmlWrapper.GetGuestChildNodeInnerText(vmwareGuest.vmxPath, vmwareGuest.host, "name")));
						
						MenuItem editGuestMenuItem = guestMenuItem.MenuItems.Add("Edit", new System.EventHandler(this.EditGuestClick));
						editGuestMenuItem.Tag = xmlDocument.InnerXml;
						
						MenuItem removeGuestMenuItem = guestMenuItem.MenuItems.Add("Remove", new System.EventHandler(this.RemoveGuestClick));
						removeGuestMenuItem.Tag = xmlDocument.InnerXml;
					}
				}
								
				rightClickMenu.Show(managedCredentialsListView, e.Location);
			}
		}
		
		/// <summary>
		/// Same menu as guestListView_MouseClick. The only difference is that the host is read from
		/// column 1, which is where this list keeps it.
		/// </summary>
		private void managedGuestListView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Destroy any previous context menu...
				if (rightClickMenu != null)
					rightClickMenu.Dispose();
				
				vmrunGUIXmlWrapper xmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
				
				string guestName = managedGuestListView.SelectedItems[0].SubItems[0].Text;
				string vmxPath = managedGuestListView.SelectedItems[0].Tag.ToString();
				string host = managedGuestListView.SelectedItems[0].SubItems[1].Text;
					
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml("<tag><host /><vmx_path /></tag>");
				xmlDocument.SelectSingleNode("tag/host").InnerText = host;
				xmlDocument.SelectSingleNode("tag/vmx_path").InnerText = vmxPath;
				
				rightClickMenu = new System.Windows.Forms.ContextMenu();
				
				// Guest
				MenuItem guestMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0}", guestName), new System.EventHandler(this.EditGuestClick));
				guestMenuItem.Tag = xmlDocument.InnerXml;
				
				MenuItem removeGuestMenuItem = rightClickMenu.MenuItems.Add(String.Format("Remove {0}", guestName), new System.EventHandler(this.RemoveGuestClick));
				removeGuestMenuItem.Tag = xmlDocument.InnerXml;
				
				// Host
				MenuItem hostMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0} Host", host), new System.EventHandler(this.EditHostClick));
				hostMenuItem.Tag = host;
					
				// Credentials
				string credentials = xmlWrapper.GetGuestChildNodeInnerText(vmxPath, host, "credentials");
				if (credentials != null && credentials.Trim().Length > 0)
				{
					MenuItem credentialsMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0} Credentials", credentials), new System.EventHandler(this.EditCredentialsClick));
					credentialsMenuItem.Tag = credentials;
				}					
				
				// Show the context menu...
				rightClickMenu.Show(managedGuestListView, e.Location);
			}
		}
		
		/// <summary>
		/// The save format follows outputType. A real run saves RTF, which keeps the colours and
		/// bold text, and a simulated run saves a .cmd script as plain text.
		/// </summary>
		private void saveConsoleButton_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			saveFileDialog.AddExtension = true;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.ValidateNames = true;
			
			switch (outputType)
			{
				case ConsoleOutputType.RichTextFile:
					saveFileDialog.DefaultExt = "rtf";
					saveFileDialog.Filter = "Rich Text File (*.rtf)|*.rtf";
					break;
				case ConsoleOutputType.Script:
					saveFileDialog.DefaultExt = "cmd";
					saveFileDialog.Filter = "Windows Command Script (*.cmd)|*.cmd";
					break;
			}
			
			if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				switch (outputType)
				{
					case ConsoleOutputType.RichTextFile:
						consoleRichTextBox.SaveFile(saveFileDialog.FileName);
						break;
						
					case ConsoleOutputType.Script:
                        // Passing false as the second argument overwrites an existing file, which
                        // matches the dialog's OverwritePrompt.
                        StreamWriter SW = new StreamWriter(saveFileDialog.FileName, false);
					    // Every console line ends in "\n", so the last piece of the split is empty
					    // and the file ends with one blank line. WriteLine ends each line with the
					    // platform newline (CRLF on Windows), which cmd expects.
					    foreach (string line in consoleRichTextBox.Text.Split('\n'))
					    {
					        SW.WriteLine(line);
					    }

						SW.Close();
						break;
				}
			}
		}
		
		private void clearConsoleButton_Click(object sender, System.EventArgs e)
		{
			consoleRichTextBox.Clear();
		}
		
		private void vmrunGUI_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The poller loops forever and is a foreground thread, so if it were not stopped here
			// it would keep the process running after the window closes. Load always creates it,
			// so it exists by now.
			updateGuestStatusThread.Abort();
			
			// Abort is enabled only while a command run is in progress. Its Click handler is called
			// here, as PerformClick does nothing while the Console tab is hidden; it stops that
			// thread and restores the controls before the form goes away.
			if (abortButton.Enabled)
				abortButton_Click(abortButton, EventArgs.Empty);
		}
		
		/// <summary>
		/// Thread.Abort raises ThreadAbortException inside ExecuteCommand, whose catch swallows it.
		/// Because the worker never reaches its own clean-up, this handler restores the controls
		/// and writes the aborted notice itself.
		/// </summary>
		private void abortButton_Click(object sender, System.EventArgs e)
		{			
			// Abort the executing vmrun command...
			executeCommandThread.Abort();
			
			// Enable updating the Guest state...
			nextUpdateGuestStatusTime = DateTime.Now;
			
			// Restore the Controls that were disabled while the command was executing.
			this.SetButtonEnableProperty(ref abortButton, false);
			this.SetButtonEnableProperty(ref saveConsoleButton, true);
			this.SetButtonEnableProperty(ref clearConsoleButton, true);
			// Passing true restores each control's previous Enabled state from the Tag saved when
			// ExecuteCommand disabled the page.
			this.SetTabPageEnableState(ref guestTabPage, true);
			this.SetTabPageEnableState(ref optionsTabPage, true);
			
			this.WriteToRichTextBox(ref consoleRichTextBox, "vmrunGUI aborted.", outputFailureColour, true);
		}
		
		/// <summary>
		/// Host menu with Edit and Remove for the host, a "Guests" submenu, and an Edit Credentials
		/// entry when the host has credentials. The Guests submenu always starts with "Add Guest",
		/// tagged with this host name. A separator and one entry per guest follow only when the
		/// host has guests.
		/// </summary>
		private void managedHostListView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Destroy any previous context menu...
				if (rightClickMenu != null)
					rightClickMenu.Dispose();
				
				vmrunGUIXmlWrapper xmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
                string host = managedHostListView.SelectedItems[0].SubItems[0].Text;
				
				rightClickMenu = new System.Windows.Forms.ContextMenu();
				
				MenuItem hostMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0}", host), new System.EventHandler(this.EditHostClick));
				hostMenuItem.Tag = host;
				
				MenuItem removeMenuItem = rightClickMenu.MenuItems.Add(String.Format("Remove {0}", host), new System.EventHandler(this.RemoveHostClick));
				removeMenuItem.Tag = host;
				
				MenuItem guestsMenuItem = rightClickMenu.MenuItems.Add("Guests");
				
				MenuItem addGuestMenuItem = guestsMenuItem.MenuItems.Add("Add Guest", new System.EventHandler(this.AddGuestClick));
				addGuestMenuItem.Tag = host;

                // GetGuestsFromHost is read twice, once for the count and once to build the
                // entries.
                if (xmlWrapper.GetGuestsFromHost(host).Count > 0)
                {
                    guestsMenuItem.MenuItems.Add("-");
                    foreach (string vmxPath in xmlWrapper.GetGuestsFromHost(host))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml("<tag><host /><vmx_path /></tag>");
                        xmlDocument.SelectSingleNode("tag/host").InnerText = host;
                        xmlDocument.SelectSingleNode("tag/vmx_path").InnerText = vmxPath;

                        MenuItem guestMenuItem = guestsMenuItem.MenuItems.Add(String.Format("{0}", xmlWrapper.GetGuestChildNodeInnerText(vmxPath, host, "name")));

                        MenuItem editGuestMenuItem = guestMenuItem.MenuItems.Add("Edit", new System.EventHandler(this.EditGuestClick));
                        editGuestMenuItem.Tag = xmlDocument.InnerXml;

                        MenuItem removeGuestMenuItem = guestMenuItem.MenuItems.Add("Remove", new System.EventHandler(this.RemoveGuestClick));
                        removeGuestMenuItem.Tag = xmlDocument.InnerXml;
                    }
                }
				
				// Add the Credentials (if specified) to the Host right-click menu...
				string credentials = xmlWrapper.GetHostChildNodeInnerText(host, "credentials");
				if (credentials != null && credentials.Trim().Length > 0)
				{
					MenuItem credentialsMenuItem = rightClickMenu.MenuItems.Add(String.Format("Edit {0} Credentials", credentials), new System.EventHandler(this.EditCredentialsClick));
					credentialsMenuItem.Tag = credentials;
                }
				
				// Show the context menu...
				rightClickMenu.Show(managedHostListView, e.Location);
			}
		}
		
		private void EditHostClick(object sender, System.EventArgs e)
		{
			// Each menu handler recovers its target from the clicked item's Tag, set when the menu
			// was built: a plain host or credentials name, or the packed host and vmx path for
			// guests.
			EditHost(((MenuItem)sender).Tag.ToString());
		}
		
		private void RemoveHostClick(object sender, System.EventArgs e)
		{
			RemoveHost(((MenuItem)sender).Tag.ToString());
		}

        private void AddGuestClick(object sender, System.EventArgs e)
        {
            AddGuest(((MenuItem)sender).Tag.ToString());
        }

        private void EditGuestClick(object sender, System.EventArgs e)
        {
            XmlDocument xmlDocument = new XmlDocument();
			// Parses the string built in the MouseClick handlers. The paths tag/vmx_path and
			// tag/host must match the template "<tag><host /><vmx_path /></tag>".
			xmlDocument.LoadXml(((MenuItem)sender).Tag.ToString());
			EditGuest(xmlDocument.SelectSingleNode("tag/vmx_path").InnerText, xmlDocument.SelectSingleNode("tag/host").InnerText);
        }

        private void RemoveGuestClick(object sender, System.EventArgs e)
        {
            XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(((MenuItem)sender).Tag.ToString());
			RemoveGuest(xmlDocument.SelectSingleNode("tag/vmx_path").InnerText, xmlDocument.SelectSingleNode("tag/host").InnerText);
        }
		
		private void EditCredentialsClick(object sender, System.EventArgs e)
		{
			EditCredentials(((MenuItem)sender).Tag.ToString());
		}
		
		private void RemoveCredentialsClick(object sender, System.EventArgs e)
		{
			RemoveCredentials(((MenuItem)sender).Tag.ToString());
		}
		
		private void removeCredentialsButton_Click(object sender, System.EventArgs e)
		{
			// SelectedItems[0] is valid because this button is enabled only while a row is
			// selected (see managedCredentialsListView_SelectedIndexChanged) and is disabled when
			// UpdateUI clears the list.
			RemoveCredentials(managedCredentialsListView.SelectedItems[0].SubItems[0].Text);
		}
		
		private void editCredentialsButton_Click(object sender, System.EventArgs e)
		{
			EditCredentials(managedCredentialsListView.SelectedItems[0].SubItems[0].Text);
		}
		
		private void addCredentialsButton_Click(object sender, System.EventArgs e)
		{
			AddCredentials();
		}
		
		private void EditCredentials(string credentials)
		{
			// The dialog gets the credentials name and the XML file path. After OK, UpdateUI
			// rebuilds every list from the file; any other result leaves the lists as they are.
			Credentials credentialsForm = new Credentials(credentials, vmrunGUIXmlPath);
			
			if (credentialsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				UpdateUI();
		}
		
		private void RemoveCredentials(string credentials)
		{
			vmrunGUIXmlWrapper xmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
			
			// Credentials used by any host or guest are kept, and the user gets a message instead.
			// SaveXml runs before UpdateUI because UpdateUI reads the file through a new wrapper.
			if (!xmlWrapper.CredentialsInUse(credentials))
			{ 
				xmlWrapper.RemoveCredentials(credentials);
				xmlWrapper.SaveXml();

				UpdateUI();
			}
			else
				MessageBox.Show("You can not remove Credentials that are being used by Hosts or Guests.\r\rPlease ensure no Hosts or Guests are using these Credentials before attempting to remove them.", "Credentials In Use", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				
		}
		
		private void AddCredentials()
		{
			// A null name opens the Credentials dialog for a new entry rather than for an existing
			// one.
			Credentials credentialsForm = new Credentials(null, vmrunGUIXmlPath);
			
			if (credentialsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				UpdateUI();
		}
		
		private void managedCredentialsListView_DoubleClick(object sender, System.EventArgs e)
		{
			EditCredentials(managedCredentialsListView.SelectedItems[0].SubItems[0].Text);
		}
		
		private void managedCredentialsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Edit and Remove are enabled only while a row is selected, which keeps the
			// SelectedItems[0] reads in their handlers valid.
			if (managedCredentialsListView.SelectedIndices.Count > 0)
			{
				editCredentialsButton.Enabled = true;
				removeCredentialsButton.Enabled = true;
			}
			else
			{
				editCredentialsButton.Enabled = false;
				removeCredentialsButton.Enabled = false;
			}
		}
		
        /// <summary>
        /// Simulate clears the console first so the saved text is only the new script. Execute does
        /// not clear it, so real-run logs build up. No new thread starts while a previous run is
        /// still alive.
        /// </summary>
        private void simulateButton_Click(object sender, System.EventArgs e)
        {
			//Only allow us to run this command if the thread isn't already running something set it up to execute a command, or it's finished doing so.
			if(!(executeCommandThread != null && executeCommandThread.IsAlive))
			{
				this.consoleRichTextBox.Clear();
			
				//Initialise the thread used for executing the vmrun process.
				executeCommandThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.ExecuteCommand));
	            // The boxed true tells ExecuteCommand to write a script instead of running vmrun.
	            executeCommandThread.Start(true);
			}
        }
        private void executeButton_Click(object sender, System.EventArgs e)
        {
			//Only allow us to run this command if the thread isn't already running something set it up to execute a command, or it's finished doing so.
			if(!(executeCommandThread != null && executeCommandThread.IsAlive))
			{				
				//Initialise the thread used for executing the vmrun process.
				executeCommandThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.ExecuteCommand));
	            // Passes false, so ExecuteCommand runs vmrun for real. Earlier output stays in the
	            // console.
	            executeCommandThread.Start(false);
			}
        }

        /// <summary>
        /// Runs on executeCommandThread. If no command is selected it does nothing. Otherwise it
        /// asks for any parameters, switches to the Console tab and disables the other pages, then
        /// goes through the checked guests. For each one it either runs vmrun and logs its output,
        /// or records a script line. Finally it re-enables the controls and asks the poller for a
        /// refresh. Every control read or write goes through the Invoke helpers, because this is
        /// not the UI thread.
        /// </summary>
        private void ExecuteCommand(object simulate)
        {
			// Do not allow unhandled exceptions in this thread routine - we don't want to bring the application down.
			try
			{
				// -1 means no command is selected, so the method exits without touching any
				// controls.
				if(GetComboBoxSelectedIndex(ref commandComboBox) > -1)
				{
					vmrunInfoXmlWrapper vmrunInfoXmlWrapper = new vmrunInfoXmlWrapper();
					vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);                   
					
					string commandParameters = String.Empty;
					
					// passwordVariables collects each distinct batch variable name, and
					// passwordVariableCalls collects the script's vmrun lines. The lines are held
					// back so that the SET lines can be written above them at the end.
					ArrayList passwordVariables = new ArrayList();
					ArrayList passwordVariableCalls = new ArrayList();
	
					if (vmrunInfoXmlWrapper.CommandHasParameters(GetComboBoxTextProperty(ref commandComboBox)))
					{
						// Ask the user to specify some parameters...
						
						DynamicParameters dynamicParameters = new DynamicParameters(GetComboBoxTextProperty(ref commandComboBox));
						
						// Each parameter definition for the command becomes one input on the
						// dialog: list, boolean or text, with its hint. A type outside these three
						// adds no input.
						foreach (vmrunInfoXmlWrapper.CommandParameter commandParameter in vmrunInfoXmlWrapper.GetCommandParameters(GetComboBoxTextProperty(ref commandComboBox)))
						{	
							switch (commandParameter.type)
							{
								case vmrunInfoXmlWrapper.CommandParameterType.list:
									// Display listbox
									dynamicParameters.AddListParameter(commandParameter.name, commandParameter.items, commandParameter.hint);
									break;
										
								case vmrunInfoXmlWrapper.CommandParameterType.boolean:
									// Display checkbox
									dynamicParameters.AddBooleanParameter(commandParameter.name, commandParameter.hint);
									break;
										
								case vmrunInfoXmlWrapper.CommandParameterType.text:
									// Display textbox
									dynamicParameters.AddTextParameter(commandParameter.name, commandParameter.hint);
									break;
							}
						}
							
						// The dialog runs modally on the UI thread while this thread waits.
						// Cancelling returns before any control is disabled, so nothing needs
						// restoring. A leading space is added so the parameters follow the vmx
						// path, for example " snap1".
						if (this.ShowDialogForm(dynamicParameters) == System.Windows.Forms.DialogResult.OK)
							commandParameters = String.Format(" {0}", dynamicParameters.ArgumentString);
						else
							return;
					}
				
					//Ensure tabpage focus and control enablement is set in preparation for command execution.
					this.SetTabControlSelectedIndex(ref mainTabControl, 1);
					// Abort is enabled and Save and Clear disabled for the length of the run. The
					// restore at the end, abortButton_Click and the general catch each undo this.
					this.SetButtonEnableProperty(ref abortButton, true);
					this.SetButtonEnableProperty(ref saveConsoleButton, false);
					this.SetButtonEnableProperty(ref clearConsoleButton, false);
					this.SetTabPageEnableState(ref guestTabPage, false);
					this.SetTabPageEnableState(ref optionsTabPage, false);

					// simulate arrives as a boxed bool from Thread.Start, and Convert.ToBoolean
					// unboxes it. A real run writes a bold start line with the time as HH:mm:ss.
					if (!System.Convert.ToBoolean(simulate))
					{
                        this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("vmrunGUI starting ({0}).", System.DateTime.Now.ToString(dateToStringFormat)), outputNormalColour, true);
						this.outputType = ConsoleOutputType.RichTextFile;
					}
					else
					{
                        // Script mode starts with "@ECHO OFF" and a banner. These lines are plain
                        // text and are saved into the .cmd file.
                        this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO OFF", outputNormalColour, false);
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO               ###################################################", outputNormalColour, false);
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO               #      This script was generated by vmrunGUI      #", outputNormalColour, false);
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO               #                                                 #", outputNormalColour, false);
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO               #          http://home.projects.example/          #", outputNormalColour, false);
						// The trailing "\n" together with the one WriteToRichTextBox appends
						// leaves a blank line after the banner.
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO               ###################################################\n", outputNormalColour, false);
						this.outputType = ConsoleOutputType.Script;
					}
					
					// Loop through each VMware Guest selected by the user...
					foreach (vmrunGUIXmlWrapper.VMwareGuest vmwareGuest in this.GetSelectedGuests(ref guestListView))
					{
						// arguments starts as null. The += below treats null as an empty string,
						// so arguments ends up equal to the formatted text.
						string arguments = null;
						string targetVMX = string.Empty;
                        string hostUsername = null;
						string hostPassword = null;
						string guestUsername = null;
						string guestPassword = null;
						
						// Get the Host's credentials...
       					vmrunGUIXmlWrapper.GetCredentials(vmrunGUIXmlWrapper.GetHostChildNodeInnerText(vmwareGuest.host, "credentials"), out hostUsername, out hostPassword);

						// Get the Guest's credentials...
						if (vmrunInfoXmlWrapper.CommandRequiresGuestLogin(GetComboBoxTextProperty(ref commandComboBox)))
       						vmrunGUIXmlWrapper.GetCredentials(vmrunGUIXmlWrapper.GetGuestChildNodeInnerText(vmwareGuest.vmxPath, vmwareGuest.host, "credentials"), out guestUsername, out guestPassword);
						
						// Build vmrun arguments...
						if (vmrunInfoXmlWrapper.CommandRequiresVMXPath(GetComboBoxTextProperty(ref commandComboBox)))
							targetVMX = String.Format(" \"{0}\"", vmwareGuest.vmxPath);
						// Builds command, optional quoted vmx path, then parameters. For example,
						// with command "start", vmx path C:\VMs\a.vmx and no parameters the result
						// is start "C:\VMs\a.vmx". A command that needs no vmx path leaves
						// targetVMX empty, giving just start.
						arguments += String.Format("{0}{1}{2}", GetComboBoxTextProperty(ref commandComboBox), targetVMX, commandParameters);

						// One wrapper per guest, carrying the vmrun path, the host's type, the
						// host's extra "arguments" node, host and guest credentials, and the
						// command arguments built above.
						vmrunCLIWrapper vmrunCLIWrapper = new vmrunCLIWrapper(vmrunPathTextBox.Text, vmrunGUIXmlWrapper.GetHostType(vmwareGuest.host), vmrunGUIXmlWrapper.GetHostChildNodeInnerText(vmwareGuest.host, "arguments"), hostUsername, hostPassword, guestUsername, guestPassword, arguments);
						
						// Alter the console text depending on whether we are simulating the command...
						if (System.Convert.ToBoolean(simulate))
						{
                            // The script calls vmrun through %VMRUN_PATH% with the password-safe
                            // arguments. Any %HOST_PASSWORD% or %GUEST_PASSWORD% token is swapped
                            // for a variable named after the credentials set. For example,
                            // credentials "Lab Admin" become %LAB_ADMIN_PASSWORD%.
                            string nextCommand = string.Format("{0} {1}", "%VMRUN_PATH%", vmrunCLIWrapper.PasswordSafeArguments);
                            //may not be a host password
                            if (hostPassword != null) {
                                string variableToAssign = this.ConvertToBatchPasswordVariable(vmrunGUIXmlWrapper.GetHostChildNodeInnerText(vmwareGuest.host, "credentials"));
                                nextCommand = nextCommand.Replace("%HOST_PASSWORD%", String.Format("%{0}%", variableToAssign));
                                
                                // Hosts and guests sharing one credentials set map to the same
                                // variable name, so each name is listed once and gets one SET
                                // line.
                                if (!passwordVariables.Contains(variableToAssign))
                                {
    								passwordVariables.Add(variableToAssign);
                                }
                            }
                            if (vmrunInfoXmlWrapper.CommandRequiresGuestLogin(GetComboBoxTextProperty(ref commandComboBox)))
                            {
    							String variableToAssign = this.ConvertToBatchPasswordVariable(vmrunGUIXmlWrapper.GetGuestChildNodeInnerText(vmwareGuest.vmxPath, vmwareGuest.host, "credentials"));
                                nextCommand = nextCommand.Replace("%GUEST_PASSWORD%", String.Format("%{0}%", variableToAssign));

    							if (!passwordVariables.Contains(variableToAssign))
    								passwordVariables.Add(variableToAssign);
                            }
                            // The finished line is held back until every guest has been processed,
                            // so that it can follow the SET lines.
                            passwordVariableCalls.Add(nextCommand);
					    }
						else
						{
							this.outputType = ConsoleOutputType.RichTextFile;
							
                    		// The console echoes the command with the password-safe arguments
                    		// before vmrun runs, using the full path read through the cross-thread
                    		// helper.
                    		this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("\"{0}\" {1}", this.GetTextBoxTextProperty(ref vmrunPathTextBox), vmrunCLIWrapper.PasswordSafeArguments), outputNormalColour, false);

						    // Start the vmrun process and get stdout...
						    ArrayList vmrunCallOutput;
						    int vmrunReturnCode;
						    // This worker thread blocks here for the vmrun call, with
						    // vmrunProcessTimeoutSeconds (60) passed as the limit. It returns the
						    // output lines and the exit code.
						    vmrunCLIWrapper.ExecuteCommand(vmrunProcessTimeoutSeconds, out vmrunCallOutput, out vmrunReturnCode);
							
						    foreach(string lineOutput in vmrunCallOutput)
						    {
						        // The colour depends on the run's exit code, not on each line:
						        // every line is green for 0 and red otherwise.
						        if (vmrunReturnCode == 0)
						        {
                                    WriteToRichTextBox(ref consoleRichTextBox, lineOutput, outputSuccessColour, false);                            
						        }
						        else
						        {
						            WriteToRichTextBox(ref consoleRichTextBox, lineOutput, outputFailureColour, false);
						        }
						    }
						}
				    }
				
			        // Enable updating the Guest state...
			        nextUpdateGuestStatusTime = DateTime.Now;
				
			        // Restore the Controls that were disabled while the command was executing.
					this.SetButtonEnableProperty(ref abortButton, false);
					// These are the same restores as in abortButton_Click. They run after every
					// guest has been processed and before the closing output is written.
					this.SetButtonEnableProperty(ref saveConsoleButton, true);
					this.SetButtonEnableProperty(ref clearConsoleButton, true);
					this.SetTabPageEnableState(ref guestTabPage, true);
					this.SetTabPageEnableState(ref optionsTabPage, true);

					// Do some post commands processing...
			        if (System.Convert.ToBoolean(simulate))
			        {
						// Writes the end of the script in the order cmd needs. The VMRUN_PATH and
						// password SET lines come first, because cmd expands %VAR% only when it
						// reads each line. The quotes are stored inside the value, so %VMRUN_PATH%
						// expands to a quoted path and still works when the path has spaces.
						this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("SET VMRUN_PATH=\"{0}\"", this.GetTextBoxTextProperty(ref vmrunPathTextBox)), outputNormalColour, false);
						
						if (passwordVariables.Count > 0)
						{
                            // Each password variable is written as "SET NAME=?" for the user to
                            // fill in before running the script. An empty line follows the block.
                            this.WriteToRichTextBox(ref consoleRichTextBox, "REM Specify passwords here before executing the script.", outputNormalColour, false);
							foreach (string passwordVariable in passwordVariables)
								this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("SET {0}=?", passwordVariable), outputNormalColour, false);
							this.WriteToRichTextBox(ref consoleRichTextBox, "", outputNormalColour, false);
						}
	
						// Echo is turned back on for the vmrun calls so each one shows as it runs,
						// and PAUSE keeps the window open at the end.
						this.WriteToRichTextBox(ref consoleRichTextBox, "@ECHO ON", outputNormalColour, false);
						foreach (string passwordVariableCall in passwordVariableCalls)
							this.WriteToRichTextBox(ref consoleRichTextBox, passwordVariableCall, outputNormalColour, false);
						this.WriteToRichTextBox(ref consoleRichTextBox, "PAUSE", outputNormalColour, false);
                    }
					else
                        this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("vmrunGUI complete ({0}).", System.DateTime.Now.ToString(dateToStringFormat)), outputNormalColour, true);
				}
			}
			catch (ThreadAbortException)
			{
				// Avoid ThreadAbortException's being shown...
			}
			catch (Exception err)
			{
				// Show why the run stopped and restore the Controls, as Abort does.
				nextUpdateGuestStatusTime = DateTime.Now;
				// A failure can happen before the Console tab was selected, so it is selected
				// again here so the red message can be seen. The restores match those in
				// abortButton_Click.
				this.SetTabControlSelectedIndex(ref mainTabControl, 1);
				this.SetButtonEnableProperty(ref abortButton, false);
				this.SetButtonEnableProperty(ref saveConsoleButton, true);
				this.SetButtonEnableProperty(ref clearConsoleButton, true);
				this.SetTabPageEnableState(ref guestTabPage, true);
				this.SetTabPageEnableState(ref optionsTabPage, true);
				this.WriteToRichTextBox(ref consoleRichTextBox, string.Format("vmrunGUI failed: {0}", err.Message), outputFailureColour, true);
			}
		}
		
		/// <summary>
		/// Creates a new tooltip on each hover, after disposing the previous one. It is titled with
		/// the command and shows that command's hint from the vmrun command definitions. With no
		/// command selected nothing happens.
		/// </summary>
		private void commandComboBox_MouseHover(object sender, System.EventArgs e)
        {
			if (commandComboBox.SelectedIndex > -1)
			{
				if (tt != null)
					tt.Dispose();
					
				tt = new ToolTip();
				tt.RemoveAll();
				tt.ToolTipTitle = commandComboBox.Text;
				tt.ToolTipIcon = ToolTipIcon.Info;
				tt.UseAnimation = true;
				tt.UseFading = true;

				tt.SetToolTip(commandComboBox, new vmrunInfoXmlWrapper().GetCommandHint(commandComboBox.Text));
			}
        }

		/// <summary>
		/// Any change to a check clears both combo boxes and disables Execute and Simulate. While
		/// at least one guest is checked, the categories are listed again, filtered by the host
		/// types of the checked guests.
		/// </summary>
		private void guestListView_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			categoryComboBox.Items.Clear();
			commandComboBox.Items.Clear();
			executeButton.Enabled = false;
			simulateButton.Enabled = false;
						
			if (guestListView.CheckedItems.Count > 0)
				ListvmrunCommandCategories();
		}
		
		private void commandComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selected command is stored in lastCommand, and only now do Execute and Simulate
			// become available.
			if (commandComboBox.SelectedIndex > -1)
			{
				lastCommand = commandComboBox.Text;
				executeButton.Enabled = true;
				simulateButton.Enabled = true;
			}
		}
		
		private void categoryComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			// A category change empties the command list and disables the run buttons until a
			// command is picked. The tooltip is disposed so it does not describe the previous
			// command.
			commandComboBox.Items.Clear();
			executeButton.Enabled = false;
			simulateButton.Enabled = false;

			if (tt != null)
				tt.Dispose();
				
			if (categoryComboBox.SelectedIndex > -1)
			{
				lastCategory = categoryComboBox.Text;
				ListvmrunCommands();
			}
        }
		
		private void ListvmrunCommands()
		{
            // Commands are filtered by both the chosen category and the host types of the checked
            // guests.
            foreach (string commandName in new vmrunInfoXmlWrapper().GetvmrunCommands(categoryComboBox.Text, GetSelectedGuestHostTypes()))
				commandComboBox.Items.Add(commandName);
				
			// lastCommand is written back only when this combo box's Tag is non-null. The same
			// rule applies to lastCategory in ListvmrunCommandCategories.
			if (commandComboBox.Tag != null)
				commandComboBox.Text = lastCommand;
		}
		
		private void ListvmrunCommandCategories()
		{
			foreach (string categoryName in new vmrunInfoXmlWrapper().GetvmrunCommandCategories(this.GetSelectedGuestHostTypes()))
				categoryComboBox.Items.Add(categoryName);
				
			if (categoryComboBox.Tag != null)
				categoryComboBox.Text = lastCategory;
		}
		
		/// <summary>
		/// Collects the distinct host types of the checked guests in the order they are first seen,
		/// reading the host name from column 2. For example, checked guests on hosts of types X, Y,
		/// X give [X, Y]. With nothing checked the list is empty.
		/// </summary>
		private ArrayList GetSelectedGuestHostTypes()
		{
			ArrayList hostTypes = new ArrayList();
			vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
			
			if (guestListView.CheckedItems.Count > 0)
			{
				foreach (ListViewItem listViewItem in guestListView.CheckedItems)
				{
					// GetHostType reads the stored type from the XML file, not the friendly name
					// shown in the hosts list.
					string hostType = vmrunGUIXmlWrapper.GetHostType(listViewItem.SubItems[2].Text);
					if (!hostTypes.Contains(hostType))
                        hostTypes.Add(hostType);
				}
			}
			
			return hostTypes;
		}
		
		private void selectAllButton_Click(object sender, System.EventArgs e)
        {
			if (guestListView.Items.Count > 0)
			{
				// Works as a toggle. If any item is unchecked every item gets checked, and once
				// all are checked a second press unchecks them. For example, with 5 items and 3
				// checked, check is true and all 5 become checked; the next press sees 5 == 5 and
				// clears all.
				bool check = guestListView.Items.Count != guestListView.CheckedItems.Count;

				for (int i = 0; i < guestListView.Items.Count; i++)
					guestListView.Items[i].Checked = check;
			}
        }
		
		private void managedHostsListView_DoubleClick(object sender, System.EventArgs e)
		{
			EditHost(managedHostListView.SelectedItems[0].SubItems[0].Text);
		}
		
		private void managedGuestsListView_DoubleClick(object sender, System.EventArgs e)
		{
			// The vmx path comes from Tag and the host from column 1, because in this list the
			// host is in column 1.
			EditGuest(managedGuestListView.SelectedItems[0].Tag.ToString(), managedGuestListView.SelectedItems[0].SubItems[1].Text);
		}
		
		private void managedHostsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (managedHostListView.SelectedIndices.Count > 0)
			{
				editHostButton.Enabled = true;
				removeHostButton.Enabled = true;
			}
			else
			{
				editHostButton.Enabled = false;
				removeHostButton.Enabled = false;
			}
		}
		
		private void managedGuestsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (managedGuestListView.SelectedIndices.Count > 0)
			{
				editGuestButton.Enabled = true;
				removeGuestButton.Enabled = true;
			}
			else
			{
				editGuestButton.Enabled = false;
				removeGuestButton.Enabled = false;
			}
		}

        private void removeGuestButton_Click(object sender, System.EventArgs e)
        {
            RemoveGuest(managedGuestListView.SelectedItems[0].Tag.ToString(), managedGuestListView.SelectedItems[0].SubItems[1].Text);
        }

        private void editGuestButton_Click(object sender, System.EventArgs e)
        {
            EditGuest(managedGuestListView.SelectedItems[0].Tag.ToString(), managedGuestListView.SelectedItems[0].SubItems[1].Text);
        }

        private void addGuestButton_Click(object sender, System.EventArgs e)
        {
            AddGuest(null);
        }

        private void removeHostButton_Click(object sender, System.EventArgs e)
        {
            RemoveHost(managedHostListView.SelectedItems[0].SubItems[0].Text);
        }

        private void editHostButton_Click(object sender, System.EventArgs e)
        {
            EditHost(managedHostListView.SelectedItems[0].SubItems[0].Text);
        }

        private void addHostButton_Click(object sender, System.EventArgs e)
        {
            AddHost();
        }
		
		private void EditHost(string hostName)
		{
			// The Host dialog receives the host name, the XML file path and the current vmrun
			// path. A null name (see AddHost) opens it for a new host.
			Host hostForm = new Host(hostName, vmrunGUIXmlPath, vmrunPathTextBox.Text);
			
			if (hostForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				UpdateUI();
		}
		
		private void RemoveHost(string hostName)
		{
			// Removing a host also removes its guests, so the user confirms first. Answering No
			// leaves the file unchanged.
			DialogResult dialogResult = MessageBox.Show(String.Format("Are you sure you want to remove \"{0}\"?\r\rAll Guests associated with this Host will also be removed.", hostName), "Confirm Host Removal", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
			if (dialogResult == System.Windows.Forms.DialogResult.Yes)
			{
				// Every guest on the host is removed and then the host, with one SaveXml for all
				// of them. UpdateUI then re-reads the saved file.
				vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
				
				//Remove each Guest belonging to the Host...
				foreach (string guestVMXPath in vmrunGUIXmlWrapper.GetGuestsFromHost(hostName))
					vmrunGUIXmlWrapper.RemoveGuest(guestVMXPath, hostName);
				
				vmrunGUIXmlWrapper.RemoveHost(hostName);
                vmrunGUIXmlWrapper.SaveXml();
				
                UpdateUI();
			}
		}
		
		private void AddHost()
		{
			Host hostForm = new Host(null, vmrunGUIXmlPath, vmrunPathTextBox.Text);
			
			if (hostForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				UpdateUI();
		}
		
		private void EditGuest(string vmxPath, string hostName)
		{
			Guest guestForm = new Guest(vmxPath, hostName, vmrunGUIXmlPath, vmrunPathTextBox.Text);
			
			if (guestForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			   	UpdateUI();
		}
		
		private void RemoveGuest(string vmxPath, string hostName)
		{
            // Unlike RemoveHost there is no confirmation: the guest is removed and saved at once,
            // and the lists are rebuilt.
            vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
            vmrunGUIXmlWrapper.RemoveGuest(vmxPath, hostName);
            vmrunGUIXmlWrapper.SaveXml();
			
            UpdateUI();
		}
		
		private void AddGuest(string host)
		{
			// A guest needs a host, so the dialog opens only when at least one host is listed.
			// host is null from the Add button, or the right-clicked host name from the host
			// context menu.
			if (managedHostListView.Items.Count > 0)
			{
				Guest guestForm = new Guest(null, host, vmrunGUIXmlPath, vmrunPathTextBox.Text);
				if (guestForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					UpdateUI();
			}
			else
            {
    			MessageBox.Show("You must specify at least one managed Host before you can add a Guest.", "Missing Host", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				// Index 0 is the Hosts tab, managedHostsTabPage.
				managedObjectTabControl.SelectedIndex = 0;
            }
        }

        private void vmrunBrowseButton_Click(object sender, System.EventArgs e)
        {
			// The dialog starts in Program Files and accepts only files named vmrun.exe that
			// exist.
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.DefaultExt = "exe";
			openFileDialog.Filter = "vmrun.exe|vmrun.exe";
			openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			openFileDialog.Multiselect = false;
			
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Setting the text triggers the TextChanged installation checks. The chosen path
				// is saved to the XML file straight away rather than waiting for a later save.
				vmrunPathTextBox.Text = openFileDialog.FileName;
                vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
                vmrunGUIXmlWrapper.SetvmrunPath(openFileDialog.FileName);
                vmrunGUIXmlWrapper.SaveXml();
            }
        }

        private void closeButton_Click(object sender, System.EventArgs e)
        {
			this.Close();
        }

		private void vmrunGUI_Load(object sender, System.EventArgs e)
        {
            // Initialise vmrunGUI.xml path
			vmrunGUIXmlPath = vmrunGUIXmlName;
			
			// Update the UI with the data from vmrunGUI.xml
			UpdateUI();
			
			// Default the guest list view sort order
			guestColumnSorter.SortColumn = 0;
			guestColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
		    // The guest list starts sorted by name ascending, which is the state
		    // guestListView_ColumnClick toggles from.
		    guestListView.Sort();
		
		    //Start a thread to try to check for any guest state updates automatically...
            updateGuestStatusThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.UpdateGuestStatus));
        	// The poller starts only after UpdateUI has filled the guest list. UpdateUI also set
        	// the next update time to now, so the first poll runs at once.
        	updateGuestStatusThread.Start();

			// Compel the user to add a Host on initial vmrunGUI startup...
			if (managedHostListView.Items.Count == 0)
			{
				// Shown when the data file has no hosts. Answering Yes opens the add-host dialog.
				DialogResult dialogResult = MessageBox.Show("You don't currently have any VMware Hosts configured.\r\rWould you like to add one now?", "Add VMware Host", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
				if (dialogResult == System.Windows.Forms.DialogResult.Yes)
					AddHost();
			}
        }
        
        /// <summary>
        /// Rebuilds every list from the XML file, disables the Edit and Remove buttons whose
        /// selection it cleared, and fills in the vmrun path. Each guest appears twice, once in the
        /// main guest list and once in the managed guest list. Every add, edit or remove calls this
        /// afterwards, and it ends by asking the poller to refresh the state icons.
        /// </summary>
        private void UpdateUI()
        {
            // Instantiate the vmrunGUIXmlWrapper class.
            // This class handles all actions involving the vmrunGUI.xml data file
            vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
        
            // Clear all the current data in the ListView's...
            this.guestListView.Items.Clear();
            this.managedHostListView.Items.Clear();
			this.editHostButton.Enabled = false;
			this.removeHostButton.Enabled = false;
            this.managedGuestListView.Items.Clear();
			this.editGuestButton.Enabled = false;
			this.removeGuestButton.Enabled = false;
			this.managedCredentialsListView.Items.Clear();
			this.editCredentialsButton.Enabled = false;
			this.removeCredentialsButton.Enabled = false;
						
            // Show the vmrun path in the textbox...
            vmrunPathTextBox.Text = vmrunGUIXmlWrapper.GetvmrunPath();
			
			// Try to find vmrun.exe if we couldn't find a path in vmrunGUI.xml
			if (vmrunPathTextBox.Text == null || vmrunPathTextBox.Text.Trim().Length == 0 || !File.Exists(vmrunPathTextBox.Text))
            {
				string newPath = null;
				// Used only when the stored path is blank or points to a missing file.
				// DeterminevmrunPath reports success and fills newPath by ref, and a found path is
				// saved at once so the search is not repeated on the next start.
				if (new vixInfoWrapper().DeterminevmrunPath(ref newPath, true))
				{
					vmrunPathTextBox.Text = newPath;

					// Save the updated vmrun.exe path
					vmrunGUIXmlWrapper.SetvmrunPath(newPath);
					vmrunGUIXmlWrapper.SaveXml();
				}
			}
			
			// Populate the Managed Guest, Managed Host, Guest ListView's...
            foreach (string hostName in vmrunGUIXmlWrapper.GetHostNames())
            {            
				//Populate Managed Hosts...
            	ListViewItem managedHostListViewItem = new ListViewItem(hostName);
				// The hosts list shows the friendly name for the type, while command filtering
				// works from the raw type stored in the file.
				managedHostListViewItem.SubItems.Add(new vmrunInfoXmlWrapper().ConvertTypeToFriendlyName(vmrunGUIXmlWrapper.GetHostType(hostName)));
            	managedHostListView.Items.Add(managedHostListViewItem);
				
				// Populate Guest and Managed Guests...
				foreach (string vmxPath in vmrunGUIXmlWrapper.GetGuestsFromHost(hostName))
				{
					// Populate Guests...
					ListViewItem guestListViewItem = new ListViewItem(vmrunGUIXmlWrapper.GetGuestChildNodeInnerText(vmxPath, hostName, "name"));
					guestListViewItem.SubItems.Add(vmrunGUIXmlWrapper.GetGuestChildNodeInnerText(vmxPath, hostName, "description"));
					guestListViewItem.SubItems.Add(hostName);
					// Tag holds the vmx path, which the status updater and context menus use to
					// identify the guest.
					guestListViewItem.Tag = vmxPath;
					guestListView.Items.Add(guestListViewItem);
						
					//Populate Managed Guests...
					ListViewItem managedGuestListViewItem = new ListViewItem(vmrunGUIXmlWrapper.GetGuestChildNodeInnerText(vmxPath, hostName, "name"));
					managedGuestListViewItem.SubItems.Add(hostName);
					managedGuestListViewItem.Tag = vmxPath;						
					managedGuestListView.Items.Add(managedGuestListViewItem);
				}
            }

			//Populate Managed Credentials...
			foreach (string credentialsName in vmrunGUIXmlWrapper.GetCredentialsNames())
			{
				ListViewItem managedCredentialsListViewItem = new ListViewItem(credentialsName);
				string username;
				string password;
				// The password comes back as well but is discarded; only the username is shown.
				vmrunGUIXmlWrapper.GetCredentials(credentialsName, out username, out password);
				managedCredentialsListViewItem.SubItems.Add(username);
				managedCredentialsListView.Items.Add(managedCredentialsListViewItem);
			}
			
			// Setting the time to now makes the poller's wait loop exit within its next 250 ms
			// check, so new or changed guests get icons without waiting for the interval.
			nextUpdateGuestStatusTime = DateTime.Now;
        }
		
		/// <summary>
		/// Appends one line in the given colour and weight, and can be called from any thread. From
		/// a worker thread it re-invokes itself on the UI thread and waits for it to finish. The
		/// ref parameter passes through the argument array like any other value.
		/// </summary>
		private void WriteToRichTextBox(ref System.Windows.Forms.RichTextBox rtb, string text, Color colour, bool bold)
		{
			//Handle crossthread calls since the used RichTextBox is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				this.Invoke(new WriteToRichTextBoxDelegate(this.WriteToRichTextBox), new object[] { rtb, text, colour, bold });
			}
			else
			{
				// Set output text colour...
				int lastCharacter = rtb.Text.Length;
				// Each call adds one line ending in "\n".
				rtb.AppendText(String.Format("{0}\n", text));
				// The newly appended range is selected so that only it receives the colour and
				// the bold or regular font.
				rtb.SelectionStart = lastCharacter;
				// For example, if the box holds 10 characters and text is "abc", then "abc\n" is
				// appended and characters 10 to 13 (length 4) get the colour and font. The caret
				// then moves to the end so later typing does not take on this style.
				rtb.SelectionLength = rtb.Text.Length - lastCharacter;
				rtb.SelectionColor = colour;
				rtb.SelectionFont = new System.Drawing.Font(rtb.Font, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
				rtb.SelectionStart = rtb.Text.Length;
				rtb.SelectionLength = 0;

				// Carry out forced scroll on richtextbox containing vmrun output...
				rtb.Focus();
				// Focus and ScrollToCaret keep the newest line in view as output arrives.
				rtb.ScrollToCaret();
			}
		}
		
		private string GetComboBoxTextProperty(ref System.Windows.Forms.ComboBox cb)
		{
			//Handle crossthread calls since the used ComboBox is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				// Invoke returns object, so the text is turned back into a string with
				// Convert.ToString.
				return System.Convert.ToString(this.Invoke(new GetComboBoxTextPropertyDelegate(this.GetComboBoxTextProperty), new object[] { cb }));
			}
			else
			{
				return cb.Text;
			}
		}
		
		private int GetComboBoxSelectedIndex(ref System.Windows.Forms.ComboBox cb)
		{
			//Handle crossthread calls since the used ComboBox is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				// Invoke returns the boxed int from the UI-thread call, which is unboxed here. -1
				// means nothing is selected.
				return (int)this.Invoke(new GetComboBoxSelectedIndexDelegate(this.GetComboBoxSelectedIndex), new object[] { cb });
			}
			else
			{
				return cb.SelectedIndex;
			}
		}
		
		private vmrunGUIXmlWrapper.VMwareGuest[] GetSelectedGuests(ref System.Windows.Forms.ListView lv)
		{
			//Handle crossthread calls accessing a ListView UI Control created on the main thread.
			if (this.InvokeRequired)
			{
				// Collects the checked guests on the UI thread into an array. ExecuteCommand then
				// works on that snapshot even if checks change during the run.
				return (vmrunGUIXmlWrapper.VMwareGuest[])this.Invoke(new GetSelectedGuestsDelegate(this.GetSelectedGuests), new object[] { lv });
			}
			else
			{
				//Use this to store the guests until the iteration completes.			
				ArrayList tempGuests = new ArrayList();
				
				foreach (ListViewItem listViewItem in lv.CheckedItems)
				{
					vmrunGUIXmlWrapper.VMwareGuest vmwareGuest = new vmrunGUIXmlWrapper.VMwareGuest();
					// Tag gives the vmx path and column 2 the host, as set in UpdateUI.
					vmwareGuest.vmxPath = listViewItem.Tag.ToString();
					vmwareGuest.host = listViewItem.SubItems[2].Text;
					tempGuests.Add(vmwareGuest);
				}
				
				//Recreate array with the ArrayList content
				return (vmrunGUIXmlWrapper.VMwareGuest[])tempGuests.ToArray(typeof(vmrunGUIXmlWrapper.VMwareGuest));
			}
		}
		
		private vmrunGUIXmlWrapper.VMwareGuest[] GetGuests(ref System.Windows.Forms.ListView lv)
		{
			//Handle crossthread calls accessing a ListView UI Control created on the main thread.
			if (this.InvokeRequired)
			{
				// Like GetSelectedGuests but over every item, checked or not. The poller uses it
				// to find which hosts to query.
				return (vmrunGUIXmlWrapper.VMwareGuest[])this.Invoke(new GetGuestsDelegate(this.GetGuests), new object[] { lv });
			}
			else
			{
				//Use this to store the guests until the iteration completes.
				ArrayList tempGuests = new ArrayList();
				
				foreach (ListViewItem listViewItem in lv.Items)
				{
					vmrunGUIXmlWrapper.VMwareGuest vmwareGuest = new vmrunGUIXmlWrapper.VMwareGuest();
					vmwareGuest.vmxPath = listViewItem.Tag.ToString();
					vmwareGuest.host = listViewItem.SubItems[2].Text;
					tempGuests.Add(vmwareGuest);
				}

				//Recreate array with the ArrayList content
				return (vmrunGUIXmlWrapper.VMwareGuest[])tempGuests.ToArray(typeof(vmrunGUIXmlWrapper.VMwareGuest));
			}
		}
		
		private string GetTextBoxTextProperty(ref System.Windows.Forms.TextBox tb)
		{
			// Handle crossthread calls since the used TextBox is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				return System.Convert.ToString(this.Invoke(new GetTextBoxTextPropertyDelegate(this.GetTextBoxTextProperty), new object[] { tb }));
			}
			else
			{
				return tb.Text;
			}
		}
		
		private void SetButtonEnableProperty(ref System.Windows.Forms.Button b, bool enabled)
		{
			//Handle crossthread calls since the used Button is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				// Invoke waits until the UI thread has applied the change, so steps that follow
				// see the control already updated.
				this.Invoke(new SetButtonEnablePropertyDelegate(this.SetButtonEnableProperty), new object[] { b , enabled});
			}
			else
			{
				b.Enabled = enabled;
			}
		}
		
		/// <summary>
		/// Disabling saves each direct child's Enabled state in its Tag and then disables it;
		/// enabling restores from Tag. A null Tag converts to false, so such a control stays
		/// disabled on restore. Calls must alternate: two disables in a row would save false and
		/// leave everything disabled after the next enable. Controls nested deeper are covered by
		/// their parent being disabled.
		/// </summary>
		private void SetTabPageEnableState(ref TabPage tp, bool enabled)
		{
			//Handle crossthread calls since the used TabPage is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetTabPageEnableStateDelegate(this.SetTabPageEnableState), new object[] { tp, enabled });
			}
			else
			{
				foreach (System.Windows.Forms.Control control in tp.Controls)
				{
					if (enabled)
						control.Enabled = System.Convert.ToBoolean(control.Tag); 
					else
					{
						control.Tag = control.Enabled;
						control.Enabled = false;
					}
				}
			}
		}
		
		private void SetTabControlSelectedIndex(ref System.Windows.Forms.TabControl tc, int index)
		{
			//Handle crossthread calls since the used TabControl is created in the main thread, and we call this from another in the class.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetTabControlSelectedIndexDelegate(this.SetTabControlSelectedIndex), new object[] { tc, index });
			}
			else
			{
				// Index 1 is the Console tab, the only value the shown callers pass.
				tc.SelectedIndex = index;
			}
		}
		
		private System.Windows.Forms.DialogResult ShowDialogForm(Form form)
		{
			//Handle crossthread calls so that the dialog runs its message loop in the main thread, with the Controls it is modal over.
			if (this.InvokeRequired)
			{
				// The dialog has to be shown on the UI thread with this form as owner so it is
				// modal over the window. The worker waits inside Invoke until the dialog closes
				// and then receives its result.
				return (System.Windows.Forms.DialogResult)this.Invoke(new ShowDialogFormDelegate(this.ShowDialogForm), new object[] { form });
			}
			else
			{
				return form.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Runs for the life of the form. It waits until nextUpdateGuestStatusTime, then, if guests
		/// exist and no command run is alive, runs vmrun "list" once per distinct host and sets the
		/// icon of each of that host's guests. It then schedules the next pass
		/// guestStateUpdateIntervalSeconds ahead. A skipped pass is rescheduled in the same way, so
		/// it waits a full interval unless another method sets the time to now.
		/// </summary>
		private void UpdateGuestStatus()
		{
			while(true)
			{
				// Checks every 250 ms so that a reset to now takes effect quickly. For example, if
				// a pass ends at 10:00:00 the next starts at 10:01:00, unless UpdateUI, a finished
				// run or Abort sets it earlier.
				while (!(DateTime.Now >= nextUpdateGuestStatusTime))
					System.Threading.Thread.Sleep(250);

				// Polling is skipped while a command run is alive, so the two threads never run
				// vmrun at the same time.
				if (!(guestListView.Items.Count <= 0 || executeCommandThread != null && executeCommandThread.IsAlive))
				{
				    ArrayList vmrunCallOutput;
		            int vmrunReturnCode;
		            string username = null;
		            string password = null;
				    vmrunGUIXmlWrapper vmrunGUIXmlWrapper = new vmrunGUIXmlWrapper(vmrunGUIXmlPath);
					
					ArrayList managedHosts = new ArrayList();
					foreach (vmrunGUIXmlWrapper.VMwareGuest vmwareGuest in this.GetGuests(ref guestListView))
					{
						if (!managedHosts.Contains(vmwareGuest.host))
							managedHosts.Add(vmwareGuest.host);
					}
					// Hosts are deduplicated and sorted so each is queried once per pass, in name
					// order. For example, guests on B, A, B give the queries A then B.
					managedHosts.Sort();
					
                    foreach (string host in managedHosts)
                    {
                        ArrayList poweredOnGuests = new ArrayList();
						username = null;
						password = null;
						vmrunGUIXmlWrapper.GetCredentials(vmrunGUIXmlWrapper.GetHostChildNodeInnerText(host, "credentials"), out username, out password);
						
						// The "list" call uses only the host's credentials. The guest credential
						// arguments are null.
						vmrunCLIWrapper vmrunCLIWrapper = new vmrunCLIWrapper(vmrunPathTextBox.Text, vmrunGUIXmlWrapper.GetHostType(host), vmrunGUIXmlWrapper.GetHostChildNodeInnerText(host, "arguments"), username, password, null, null, "list");
				        vmrunCLIWrapper.ExecuteCommand(vmrunProcessTimeoutSeconds, out vmrunCallOutput, out vmrunReturnCode);
					
    					foreach (string vmxPath in vmrunGUIXmlWrapper.GetGuestsFromHost(host))
    	                {
                            vmrunGUIXmlWrapper.VMwareGuest vmwareGuest = new vmrunGUIXmlWrapper.VMwareGuest();
							vmwareGuest.host = host;
							vmwareGuest.vmxPath = vmxPath;
						
							// Store the guest state in an easier to manage and validate enum structure...
							if (vmrunReturnCode == 0)
							{
      							// ArrayList.Contains compares whole strings with Equals, so a
      							// guest is marked on only when one output line exactly matches its
      							// stored vmx path, including letter case.
      							if (vmrunCallOutput.Contains(vmxPath))
									vmwareGuest.status = vmrunGUIXmlWrapper.GuestStatus.PoweredOn;
								else
									vmwareGuest.status = vmrunGUIXmlWrapper.GuestStatus.PoweredOff;
							}
							else // The vmrun call to list running guests failed...
								vmwareGuest.status = vmrunGUIXmlWrapper.GuestStatus.Unknown;
							
							// Despite its name, this list holds every guest of the host with
							// whatever status it was given: on, off or unknown.
							poweredOnGuests.Add(vmwareGuest);
                    	}
                    	
                    	// Update the current guest state images for each guest on this host
                    	this.UpdateGuestStateImages((vmrunGUIXmlWrapper.VMwareGuest[])poweredOnGuests.ToArray(typeof(vmrunGUIXmlWrapper.VMwareGuest)));

                    }
				}
			
				// Set next update time...
				nextUpdateGuestStatusTime = DateTime.Now.AddSeconds(guestStateUpdateIntervalSeconds);
			}
		}
		
		/// <summary>
		/// Given one host's guests, it finds each matching row in the guest list by vmx path and
		/// host, and sets the icon for the guest's status. Any other status uses the warning icon.
		/// Exceptions in a row or in the whole update are caught and ignored, so a failed icon
		/// update does not reach the poller.
		/// </summary>
		private void UpdateGuestStateImages(vmrunGUIXmlWrapper.VMwareGuest[] guests)
		{			
            try
            {
    			//Handle crossthread calls since the used ListView/ListViewItem is created in the main thread, and we call this from another in the class.
    			if (this.InvokeRequired)
    			{
    				this.Invoke(new UpdateGuestStateImagesDelegate(this.UpdateGuestStateImages), new object[] { guests});
    			}
    			else
    			{
				    if (guests != null && guests.Length > 0)
				    {
						foreach(ListViewItem guest in guestListView.Items)
						{
							foreach (vmrunGUIXmlWrapper.VMwareGuest powerOnGuest in guests)
							{
							    try
							    {
									if (powerOnGuest.vmxPath.Equals(guest.Tag.ToString()) && powerOnGuest.host.Equals(guest.SubItems[2].Text))
									{
										int wantedStateImageIndex;
										switch (powerOnGuest.status)
										{
											case vmrunGUIXmlWrapper.GuestStatus.PoweredOn:
												wantedStateImageIndex = guestOnImageIndex;
												break;
											
											case vmrunGUIXmlWrapper.GuestStatus.PoweredOff:
												wantedStateImageIndex = guestOffImageIndex;
												break;
				
											case vmrunGUIXmlWrapper.GuestStatus.Unknown:
												wantedStateImageIndex = guestWarningIconIndex;
												break;
												
											default:
												wantedStateImageIndex = guestWarningIconIndex;
												break;
										}
										
										// The index is written only when it differs, so rows whose
										// state has not changed are left alone.
										if (guest.ImageIndex != wantedStateImageIndex)
										    guest.ImageIndex = wantedStateImageIndex;
												
										// After the first matching guest the inner loop stops and
										// moves on to the next row.
										break;
									}
							    }
							    catch
							    {
							    	//Error while updating guest state image (ListViewItem)
							    }
							}
						}
				    }
				}
			}
			catch
			{
				//Error while updating guest state images (Listview)
			}
		}
		
		/// <summary>
		/// Builds a batch variable name from a credentials name. For example, "Lab Admin" becomes
		/// "Lab_Admin", then "Lab_Admin_Password", then "LAB_ADMIN_PASSWORD". Spaces are replaced
		/// before the final Trim, so Trim only removes other whitespace such as tabs.
		/// </summary>
		private string ConvertToBatchPasswordVariable(string text)
		{
			string tempString = text;
			tempString = tempString.Replace(' ', '_');
			tempString = String.Format("{0}_Password", tempString);
			return tempString.ToUpper().Trim();
		}
		
        #region "GUI Generated Code"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true for an explicit Dispose call. Only then are the managed components
            // released, before the base form cleans up.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.mainTabControl = new System.Windows.Forms.TabControl();
			this.guestTabPage = new System.Windows.Forms.TabPage();
			this.categoryComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.selectAllButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.simulateButton = new System.Windows.Forms.Button();
			this.executeButton = new System.Windows.Forms.Button();
			this.commandComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.guestListView = new System.Windows.Forms.ListView();
			this.guestColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.hostColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.outputTabPage = new System.Windows.Forms.TabPage();
			this.abortButton = new System.Windows.Forms.Button();
			this.consoleRichTextBox = new System.Windows.Forms.RichTextBox();
			this.clearConsoleButton = new System.Windows.Forms.Button();
			this.saveConsoleButton = new System.Windows.Forms.Button();
			this.optionsTabPage = new System.Windows.Forms.TabPage();
			this.optionsPanel = new System.Windows.Forms.Panel();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.managedObjectTabControl = new System.Windows.Forms.TabControl();
			this.managedHostsTabPage = new System.Windows.Forms.TabPage();
			this.removeHostButton = new System.Windows.Forms.Button();
			this.editHostButton = new System.Windows.Forms.Button();
			this.managedHostListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.addHostButton = new System.Windows.Forms.Button();
			this.managedGuestsTabPage = new System.Windows.Forms.TabPage();
			this.removeGuestButton = new System.Windows.Forms.Button();
			this.editGuestButton = new System.Windows.Forms.Button();
			this.managedGuestListView = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.addGuestButton = new System.Windows.Forms.Button();
			this.managedCredentialsTabPage = new System.Windows.Forms.TabPage();
			this.managedCredentialsListView = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.removeCredentialsButton = new System.Windows.Forms.Button();
			this.editCredentialsButton = new System.Windows.Forms.Button();
			this.addCredentialsButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.vmrunBrowseButton = new System.Windows.Forms.Button();
			this.vmrunPathTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.mainTabControl.SuspendLayout();
			this.guestTabPage.SuspendLayout();
			this.outputTabPage.SuspendLayout();
			this.optionsTabPage.SuspendLayout();
			this.optionsPanel.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.managedObjectTabControl.SuspendLayout();
			this.managedHostsTabPage.SuspendLayout();
			this.managedGuestsTabPage.SuspendLayout();
			this.managedCredentialsTabPage.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainTabControl
			// 
			this.mainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mainTabControl.Controls.Add(this.guestTabPage);
			this.mainTabControl.Controls.Add(this.outputTabPage);
			this.mainTabControl.Controls.Add(this.optionsTabPage);
			this.mainTabControl.Location = new System.Drawing.Point(12, 12);
			this.mainTabControl.Name = "mainTabControl";
			this.mainTabControl.SelectedIndex = 0;
			this.mainTabControl.Size = new System.Drawing.Size(689, 413);
			this.mainTabControl.TabIndex = 0;
			// 
			// guestTabPage
			// 
			this.guestTabPage.Controls.Add(this.categoryComboBox);
			this.guestTabPage.Controls.Add(this.label3);
			this.guestTabPage.Controls.Add(this.selectAllButton);
			this.guestTabPage.Controls.Add(this.closeButton);
			this.guestTabPage.Controls.Add(this.simulateButton);
			this.guestTabPage.Controls.Add(this.executeButton);
			this.guestTabPage.Controls.Add(this.commandComboBox);
			this.guestTabPage.Controls.Add(this.label1);
			this.guestTabPage.Controls.Add(this.guestListView);
			this.guestTabPage.Location = new System.Drawing.Point(4, 25);
			this.guestTabPage.Name = "guestTabPage";
			this.guestTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.guestTabPage.Size = new System.Drawing.Size(681, 384);
			this.guestTabPage.TabIndex = 0;
			this.guestTabPage.Text = "Guest Management";
			this.guestTabPage.UseVisualStyleBackColor = true;
			// 
			// categoryComboBox
			// 
			this.categoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.categoryComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.categoryComboBox.ForeColor = System.Drawing.Color.Blue;
			this.categoryComboBox.FormattingEnabled = true;
			this.categoryComboBox.Location = new System.Drawing.Point(81, 324);
			this.categoryComboBox.Name = "categoryComboBox";
			this.categoryComboBox.Size = new System.Drawing.Size(250, 23);
			this.categoryComboBox.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 326);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Category:";
			// 
			// selectAllButton
			// 
			this.selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.selectAllButton.Location = new System.Drawing.Point(600, 322);
			this.selectAllButton.Name = "selectAllButton";
			this.selectAllButton.Size = new System.Drawing.Size(75, 25);
			this.selectAllButton.TabIndex = 1;
			this.selectAllButton.Text = "Select All";
			this.selectAllButton.UseVisualStyleBackColor = true;
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.Location = new System.Drawing.Point(600, 353);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 25);
			this.closeButton.TabIndex = 6;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			// 
			// simulateButton
			// 
			this.simulateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simulateButton.Enabled = false;
			this.simulateButton.Location = new System.Drawing.Point(437, 353);
			this.simulateButton.Name = "simulateButton";
			this.simulateButton.Size = new System.Drawing.Size(75, 25);
			this.simulateButton.TabIndex = 5;
			this.simulateButton.Text = "Simulate";
			this.simulateButton.UseVisualStyleBackColor = true;
			// 
			// executeButton
			// 
			this.executeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.executeButton.Enabled = false;
			this.executeButton.Location = new System.Drawing.Point(347, 353);
			this.executeButton.Name = "executeButton";
			this.executeButton.Size = new System.Drawing.Size(75, 25);
			this.executeButton.TabIndex = 4;
			this.executeButton.Text = "Execute";
			this.executeButton.UseVisualStyleBackColor = true;
			// 
			// commandComboBox
			// 
			this.commandComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.commandComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.commandComboBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.commandComboBox.ForeColor = System.Drawing.Color.Blue;
			this.commandComboBox.FormattingEnabled = true;
			this.commandComboBox.Location = new System.Drawing.Point(81, 354);
			this.commandComboBox.Name = "commandComboBox";
			this.commandComboBox.Size = new System.Drawing.Size(250, 23);
			this.commandComboBox.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 357);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Command:";
			// 
			// guestListView
			// 
			this.guestListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.guestListView.CheckBoxes = true;
			this.guestListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.guestColumnHeader,
            this.descriptionColumnHeader,
            this.hostColumnHeader});
			this.guestListView.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.guestListView.ForeColor = System.Drawing.Color.Blue;
			this.guestListView.FullRowSelect = true;
			this.guestListView.GridLines = true;
			this.guestListView.Location = new System.Drawing.Point(4, 6);
			this.guestListView.MultiSelect = false;
			this.guestListView.Name = "guestListView";
			this.guestListView.Size = new System.Drawing.Size(671, 310);
			this.guestListView.TabIndex = 0;
			this.guestListView.UseCompatibleStateImageBehavior = false;
			this.guestListView.View = System.Windows.Forms.View.Details;
			// 
			// guestColumnHeader
			// 
			this.guestColumnHeader.Text = "Guest Name";
			this.guestColumnHeader.Width = 154;
			// 
			// descriptionColumnHeader
			// 
			this.descriptionColumnHeader.Text = "Description";
			this.descriptionColumnHeader.Width = 297;
			// 
			// hostColumnHeader
			// 
			this.hostColumnHeader.Text = "Host";
			this.hostColumnHeader.Width = 184;
			// 
			// outputTabPage
			// 
			this.outputTabPage.Controls.Add(this.abortButton);
			this.outputTabPage.Controls.Add(this.consoleRichTextBox);
			this.outputTabPage.Controls.Add(this.clearConsoleButton);
			this.outputTabPage.Controls.Add(this.saveConsoleButton);
			this.outputTabPage.Location = new System.Drawing.Point(4, 25);
			this.outputTabPage.Name = "outputTabPage";
			this.outputTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.outputTabPage.Size = new System.Drawing.Size(681, 384);
			this.outputTabPage.TabIndex = 1;
			this.outputTabPage.Text = "Console";
			this.outputTabPage.UseVisualStyleBackColor = true;
			// 
			// abortButton
			// 
			this.abortButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.abortButton.Enabled = false;
			this.abortButton.Location = new System.Drawing.Point(213, 353);
			this.abortButton.Name = "abortButton";
			this.abortButton.Size = new System.Drawing.Size(75, 25);
			this.abortButton.TabIndex = 0;
			this.abortButton.Text = "Abort";
			this.abortButton.UseVisualStyleBackColor = true;
			// 
			// consoleRichTextBox
			// 
			this.consoleRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.consoleRichTextBox.DetectUrls = false;
			this.consoleRichTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.consoleRichTextBox.ForeColor = System.Drawing.Color.Blue;
			this.consoleRichTextBox.Location = new System.Drawing.Point(4, 6);
			this.consoleRichTextBox.Name = "consoleRichTextBox";
			this.consoleRichTextBox.ReadOnly = true;
			this.consoleRichTextBox.Size = new System.Drawing.Size(671, 329);
			this.consoleRichTextBox.TabIndex = 3;
			this.consoleRichTextBox.TabStop = false;
			this.consoleRichTextBox.Text = "";
			// 
			// clearConsoleButton
			// 
			this.clearConsoleButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.clearConsoleButton.Location = new System.Drawing.Point(393, 353);
			this.clearConsoleButton.Name = "clearConsoleButton";
			this.clearConsoleButton.Size = new System.Drawing.Size(75, 25);
			this.clearConsoleButton.TabIndex = 2;
			this.clearConsoleButton.Text = "Clear";
			this.clearConsoleButton.UseVisualStyleBackColor = true;
			// 
			// saveConsoleButton
			// 
			this.saveConsoleButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.saveConsoleButton.Location = new System.Drawing.Point(303, 353);
			this.saveConsoleButton.Name = "saveConsoleButton";
			this.saveConsoleButton.Size = new System.Drawing.Size(75, 25);
			this.saveConsoleButton.TabIndex = 1;
			this.saveConsoleButton.Text = "Save";
			this.saveConsoleButton.UseVisualStyleBackColor = true;
			// 
			// optionsTabPage
			// 
			this.optionsTabPage.Controls.Add(this.optionsPanel);
			this.optionsTabPage.Location = new System.Drawing.Point(4, 25);
			this.optionsTabPage.Name = "optionsTabPage";
			this.optionsTabPage.Size = new System.Drawing.Size(681, 384);
			this.optionsTabPage.TabIndex = 2;
			this.optionsTabPage.Text = "Configuration";
			this.optionsTabPage.UseVisualStyleBackColor = true;
            // 
            // optionsPanel
            // 
            this.optionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsPanel.AutoScroll = true;
            this.optionsPanel.Controls.Add(this.groupBox5);
            this.optionsPanel.Controls.Add(this.groupBox1);
            this.optionsPanel.Location = new System.Drawing.Point(3, 6);
            this.optionsPanel.Name = "optionsPanel";
            this.optionsPanel.Size = new System.Drawing.Size(671, 375);
            this.optionsPanel.TabIndex = 7;
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.managedObjectTabControl);
            this.groupBox5.Location = new System.Drawing.Point(13, 80);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(643, 283);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Managed Objects";
            // 
            // managedObjectTabControl
            // 
            this.managedObjectTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.managedObjectTabControl.Controls.Add(this.managedHostsTabPage);
            this.managedObjectTabControl.Controls.Add(this.managedGuestsTabPage);
            this.managedObjectTabControl.Controls.Add(this.managedCredentialsTabPage);
            this.managedObjectTabControl.Location = new System.Drawing.Point(16, 22);
            this.managedObjectTabControl.Name = "managedObjectTabControl";
            this.managedObjectTabControl.SelectedIndex = 0;
            this.managedObjectTabControl.Size = new System.Drawing.Size(610, 244);
            this.managedObjectTabControl.TabIndex = 0;
            // 
            // managedHostsTabPage
            // 
            this.managedHostsTabPage.Controls.Add(this.removeHostButton);
            this.managedHostsTabPage.Controls.Add(this.editHostButton);
            this.managedHostsTabPage.Controls.Add(this.managedHostListView);
            this.managedHostsTabPage.Controls.Add(this.addHostButton);
            this.managedHostsTabPage.Location = new System.Drawing.Point(4, 25);
            this.managedHostsTabPage.Name = "managedHostsTabPage";
            this.managedHostsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.managedHostsTabPage.Size = new System.Drawing.Size(602, 215);
            this.managedHostsTabPage.TabIndex = 0;
            this.managedHostsTabPage.Text = "Hosts";
            this.managedHostsTabPage.UseVisualStyleBackColor = true;
            // 
            // removeHostButton
            // 
            this.removeHostButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeHostButton.Enabled = false;
            this.removeHostButton.Location = new System.Drawing.Point(513, 76);
            this.removeHostButton.Name = "removeHostButton";
            this.removeHostButton.Size = new System.Drawing.Size(75, 25);
            this.removeHostButton.TabIndex = 9;
            this.removeHostButton.Text = "Remove";
            this.removeHostButton.UseVisualStyleBackColor = true;
            // 
            // editHostButton
            // 
            this.editHostButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editHostButton.Enabled = false;
            this.editHostButton.Location = new System.Drawing.Point(513, 45);
            this.editHostButton.Name = "editHostButton";
            this.editHostButton.Size = new System.Drawing.Size(75, 25);
            this.editHostButton.TabIndex = 8;
            this.editHostButton.Text = "Edit";
            this.editHostButton.UseVisualStyleBackColor = true;
            // 
            // managedHostListView
            // 
            this.managedHostListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.managedHostListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.managedHostListView.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.managedHostListView.ForeColor = System.Drawing.Color.Blue;
            this.managedHostListView.FullRowSelect = true;
            this.managedHostListView.GridLines = true;
            this.managedHostListView.Location = new System.Drawing.Point(14, 14);
            this.managedHostListView.MultiSelect = false;
            this.managedHostListView.Name = "managedHostListView";
            this.managedHostListView.Size = new System.Drawing.Size(483, 208);
            this.managedHostListView.TabIndex = 1;
            this.managedHostListView.UseCompatibleStateImageBehavior = false;
            this.managedHostListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 225;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Type";
            this.columnHeader2.Width = 225;
            // 
            // addHostButton
            // 
            this.addHostButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addHostButton.Location = new System.Drawing.Point(513, 14);
            this.addHostButton.Name = "addHostButton";
            this.addHostButton.Size = new System.Drawing.Size(75, 25);
            this.addHostButton.TabIndex = 7;
            this.addHostButton.Text = "Add";
            this.addHostButton.UseVisualStyleBackColor = true;
            // 
            // managedGuestsTabPage
            // 
            this.managedGuestsTabPage.Controls.Add(this.removeGuestButton);
            this.managedGuestsTabPage.Controls.Add(this.editGuestButton);
            this.managedGuestsTabPage.Controls.Add(this.managedGuestListView);
            this.managedGuestsTabPage.Controls.Add(this.addGuestButton);
            this.managedGuestsTabPage.Location = new System.Drawing.Point(4, 25);
            this.managedGuestsTabPage.Name = "managedGuestsTabPage";
            this.managedGuestsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.managedGuestsTabPage.Size = new System.Drawing.Size(602, 215);
            this.managedGuestsTabPage.TabIndex = 1;
            this.managedGuestsTabPage.Text = "Guests";
            this.managedGuestsTabPage.UseVisualStyleBackColor = true;
            // 
            // removeGuestButton
            // 
            this.removeGuestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeGuestButton.Enabled = false;
            this.removeGuestButton.Location = new System.Drawing.Point(513, 76);
            this.removeGuestButton.Name = "removeGuestButton";
            this.removeGuestButton.Size = new System.Drawing.Size(75, 25);
            this.removeGuestButton.TabIndex = 9;
            this.removeGuestButton.Text = "Remove";
            this.removeGuestButton.UseVisualStyleBackColor = true;
            // 
            // editGuestButton
            // 
            this.editGuestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editGuestButton.Enabled = false;
            this.editGuestButton.Location = new System.Drawing.Point(513, 45);
            this.editGuestButton.Name = "editGuestButton";
            this.editGuestButton.Size = new System.Drawing.Size(75, 25);
            this.editGuestButton.TabIndex = 8;
            this.editGuestButton.Text = "Edit";
            this.editGuestButton.UseVisualStyleBackColor = true;
            // 
            // managedGuestListView
            // 
            this.managedGuestListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.managedGuestListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.managedGuestListView.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.managedGuestListView.ForeColor = System.Drawing.Color.Blue;
            this.managedGuestListView.FullRowSelect = true;
            this.managedGuestListView.GridLines = true;
            this.managedGuestListView.Location = new System.Drawing.Point(14, 14);
            this.managedGuestListView.MultiSelect = false;
            this.managedGuestListView.Name = "managedGuestListView";
            this.managedGuestListView.Size = new System.Drawing.Size(483, 208);
            this.managedGuestListView.TabIndex = 1;
            this.managedGuestListView.UseCompatibleStateImageBehavior = false;
            this.managedGuestListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Name";
            this.columnHeader3.Width = 225;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Host";
            this.columnHeader4.Width = 225;
            // 
            // addGuestButton
            // 
            this.addGuestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addGuestButton.Location = new System.Drawing.Point(513, 14);
            this.addGuestButton.Name = "addGuestButton";
            this.addGuestButton.Size = new System.Drawing.Size(75, 25);
            this.addGuestButton.TabIndex = 7;
            this.addGuestButton.Text = "Add";
            this.addGuestButton.UseVisualStyleBackColor = true;
            // 
            // managedCredentialsTabPage
            // 
            this.managedCredentialsTabPage.Controls.Add(this.managedCredentialsListView);
            this.managedCredentialsTabPage.Controls.Add(this.removeCredentialsButton);
            this.managedCredentialsTabPage.Controls.Add(this.editCredentialsButton);
            this.managedCredentialsTabPage.Controls.Add(this.addCredentialsButton);
            this.managedCredentialsTabPage.Location = new System.Drawing.Point(4, 25);
            this.managedCredentialsTabPage.Name = "managedCredentialsTabPage";
            this.managedCredentialsTabPage.Size = new System.Drawing.Size(602, 215);
            this.managedCredentialsTabPage.TabIndex = 2;
            this.managedCredentialsTabPage.Text = "Credentials";
            this.managedCredentialsTabPage.UseVisualStyleBackColor = true;
            // 
            // managedCredentialsListView
            // 
            this.managedCredentialsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.managedCredentialsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6});
            this.managedCredentialsListView.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.managedCredentialsListView.ForeColor = System.Drawing.Color.Blue;
            this.managedCredentialsListView.FullRowSelect = true;
            this.managedCredentialsListView.GridLines = true;
            this.managedCredentialsListView.Location = new System.Drawing.Point(14, 14);
            this.managedCredentialsListView.MultiSelect = false;
            this.managedCredentialsListView.Name = "managedCredentialsListView";
            this.managedCredentialsListView.Size = new System.Drawing.Size(483, 208);
            this.managedCredentialsListView.TabIndex = 10;
            this.managedCredentialsListView.UseCompatibleStateImageBehavior = false;
            this.managedCredentialsListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Name";
            this.columnHeader5.Width = 225;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Username";
            this.columnHeader6.Width = 225;
            // 
            // removeCredentialsButton
            // 
            this.removeCredentialsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeCredentialsButton.Enabled = false;
            this.removeCredentialsButton.Location = new System.Drawing.Point(513, 76);
            this.removeCredentialsButton.Name = "removeCredentialsButton";
            this.removeCredentialsButton.Size = new System.Drawing.Size(75, 25);
            this.removeCredentialsButton.TabIndex = 9;
            this.removeCredentialsButton.Text = "Remove";
            this.removeCredentialsButton.UseVisualStyleBackColor = true;
            // 
            // editCredentialsButton
            // 
            this.editCredentialsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editCredentialsButton.Enabled = false;
            this.editCredentialsButton.Location = new System.Drawing.Point(513, 45);
            this.editCredentialsButton.Name = "editCredentialsButton";
            this.editCredentialsButton.Size = new System.Drawing.Size(75, 25);
            this.editCredentialsButton.TabIndex = 8;
            this.editCredentialsButton.Text = "Edit";
            this.editCredentialsButton.UseVisualStyleBackColor = true;
            // 
            // addCredentialsButton
            // 
            this.addCredentialsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addCredentialsButton.Location = new System.Drawing.Point(513, 14);
            this.addCredentialsButton.Name = "addCredentialsButton";
            this.addCredentialsButton.Size = new System.Drawing.Size(75, 25);
            this.addCredentialsButton.TabIndex = 7;
            this.addCredentialsButton.Text = "Add";
            this.addCredentialsButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.vmrunBrowseButton);
            this.groupBox1.Controls.Add(this.vmrunPathTextBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(13, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(643, 62);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "vmrun";
            // 
            // vmrunBrowseButton
            // 
            this.vmrunBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vmrunBrowseButton.Location = new System.Drawing.Point(553, 22);
            this.vmrunBrowseButton.Name = "vmrunBrowseButton";
            this.vmrunBrowseButton.Size = new System.Drawing.Size(75, 25);
            this.vmrunBrowseButton.TabIndex = 6;
            this.vmrunBrowseButton.Text = "Browse";
            this.vmrunBrowseButton.UseVisualStyleBackColor = true;
            // 
            // vmrunPathTextBox
            // 
            this.vmrunPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vmrunPathTextBox.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.vmrunPathTextBox.ForeColor = System.Drawing.Color.Blue;
            this.vmrunPathTextBox.Location = new System.Drawing.Point(123, 23);
            this.vmrunPathTextBox.Name = "vmrunPathTextBox";
            this.vmrunPathTextBox.ReadOnly = true;
            this.vmrunPathTextBox.Size = new System.Drawing.Size(413, 23);
            this.vmrunPathTextBox.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "vmrun.exe Path:";
            // 
            // vmrunGUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(713, 437);
            this.Controls.Add(this.mainTabControl);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimumSize = new System.Drawing.Size(729, 475);
            this.Name = "vmrunGUI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "vmrunGUI";
            this.mainTabControl.ResumeLayout(false);
            this.guestTabPage.ResumeLayout(false);
            this.guestTabPage.PerformLayout();
            this.outputTabPage.ResumeLayout(false);
            this.optionsTabPage.ResumeLayout(false);
            this.optionsPanel.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.managedObjectTabControl.ResumeLayout(false);
            this.managedHostsTabPage.ResumeLayout(false);
            this.managedGuestsTabPage.ResumeLayout(false);
            this.managedCredentialsTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion "GUI Generated Code"
		
		#region "Cross Thread Delegate Methods"
		
		//Cross Thread Delegate
		private delegate void WriteToRichTextBoxDelegate(ref RichTextBox rtb, string text, Color colour, bool bold);
		
		//Cross Thread Delegate
		private delegate string GetComboBoxTextPropertyDelegate(ref ComboBox cb);
		
		//Cross Thread Delegate
		private delegate int GetComboBoxSelectedIndexDelegate(ref ComboBox cb);
		
		//Cross Thread Delegate
		private delegate vmrunGUIXmlWrapper.VMwareGuest[] GetSelectedGuestsDelegate(ref System.Windows.Forms.ListView lv);
		
		//Cross Thread Delegate
		private delegate vmrunGUIXmlWrapper.VMwareGuest[] GetGuestsDelegate(ref System.Windows.Forms.ListView lv);
		
		//Cross Thread Delegate
		private delegate string GetTextBoxTextPropertyDelegate(ref TextBox tb);
		
		//Cross Thread Delegate
		private delegate void SetButtonEnablePropertyDelegate(ref Button b, bool enabled);
		
		//Cross Thread Delegate
		private delegate void SetTabPageEnableStateDelegate(ref TabPage tp, bool enabled);
		
		//Cross Thread Delegate
		private delegate void SetTabControlSelectedIndexDelegate(ref TabControl tc, int index);
		
		//Cross Thread Delegate
		private delegate System.Windows.Forms.DialogResult ShowDialogFormDelegate(Form form);
		
		//Cross Thread Delegate
		private delegate void UpdateGuestStateImagesDelegate(vmrunGUIXmlWrapper.VMwareGuest[] poweredOnGuests);

		#endregion "Cross Thread Delegate Methods"
	}
}
