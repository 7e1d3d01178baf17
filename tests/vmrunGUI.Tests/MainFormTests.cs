/*
 * Each test builds a new vmrunGUI form over the fixture's vmrunGUI.xml and reaches the form's
 * controls by name and its private members by reflection. Commands run off the test thread and
 * report back onto the form, so results are awaited on the console RichTextBox or the list icons
 * with TestFolder.WaitFor. The constructor saves three credentials, one ws host and two guests
 * whose vmx files exist, then moves the current directory to that folder before any test calls
 * Show. Choose and ShowTab copy a user's tab and combo-box choices so that the form's own handlers
 * run, and Dispose closes whatever form a test opened.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Welsavio.Tests
{
	/// <summary>
	/// Drives the main form as Program starts it, in a working folder whose vmrunGUI.xml points at
	/// the stand-in vmrun and holds hosts and credentials, so that no message box opens.
	/// </summary>
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// xUnit constructs this class once per test, so every test gets its own folder and XML.
		/// </summary>
		private TestFolder folder = new TestFolder();
		private vmrunGUI form;
		private string web01;
		private string app01;


		public MainFormTests()
		{
			// The vmx files exist on disk, so start and other commands on these paths can succeed.
			web01 = folder.Vmx("Web01");
			app01 = folder.Vmx("App01");
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			store.SetvmrunPath(TestFolder.StubPath);
			store.SetCredentials(null, "Lab Admin", "root", "hostpw");
			store.SetCredentials(null, "Guest Admin", "admin", "guestpw");
			store.SetCredentials(null, "Spare", "nobody", "sparepw");
			// ws01 uses Lab Admin for its host login and both guests use Guest Admin; Spare is
			// referred to by nothing, which GuestStatusFollowsvmrunList relies on.
			store.SetHost(null, "ws01", "ws", "", "", "", "Lab Admin");
			store.AddGuest("Web01", "ws01", web01, "Ubuntu Linux", "Guest Admin");
			store.AddGuest("App01", "ws01", app01, "Debian GNU/Linux", "Guest Admin");
			store.SaveXml();
			// The form is built later with no path argument, so this directory change is what
			// points it at this folder's XML.
			Environment.CurrentDirectory = folder.Path;
		}


		public void Dispose()
		{
			// A test that fails before calling Show leaves form null.
			if (form != null)
				form.Close();
		}


		private T Find<T>(string name) where T : Control
		{
			return TestFolder.Find<T>(form, name);
		}


		private void Show()
		{
			form = new vmrunGUI();
			form.Show();
			// DoEvents lets the form handle its startup messages before the test reads its
			// controls.
			Application.DoEvents();
		}


		/// <summary>
		/// Finds a row by its displayed name and returns null when none matches.
		/// </summary>
		private ListViewItem Row(string name)
		{
			foreach (ListViewItem item in Find<ListView>("guestListView").Items)
				if (item.Text == name)
					return item;
			return null;
		}


		//Shows a tab of the main form and one of the Managed Objects, as a user clicks them
		private void ShowTab(int tab, int managedObjectTab)
		{
			Find<TabControl>("mainTabControl").SelectedIndex = tab;
			Find<TabControl>("managedObjectTabControl").SelectedIndex = managedObjectTab;
			Application.DoEvents();
		}


		private void Choose(string category, string command)
		{
			// The first tabs are shown so the combo boxes are on screen, and the category is set
			// before the command because the command list depends on it.
			ShowTab(0, 0);
			Find<ComboBox>("categoryComboBox").Text = category;
			Find<ComboBox>("commandComboBox").Text = command;
		}


		[Fact]
		public void StartShowsTheStoredEntriesAndSortsByColumn()
		{
			Show();
			Assert.StartsWith("vmrunGUI (", form.Text);
			ListView guests = Find<ListView>("guestListView");
			// Guests are listed sorted by name, so App01 comes before Web01 although it was added
			// second.
			Assert.Equal(new string[] { "App01", "Web01" }, new string[] { guests.Items[0].Text, guests.Items[1].Text });
			// Sub-item 2 of a guest row holds the host name.
			Assert.Equal("ws01", guests.Items[0].SubItems[2].Text);
			Assert.Equal(2, Find<ListView>("managedGuestListView").Items.Count);
			Assert.Equal("VMware Workstation", Find<ListView>("managedHostListView").Items[0].SubItems[1].Text);
			ListView credentials = Find<ListView>("managedCredentialsListView");
			Assert.Equal(3, credentials.Items.Count);

			//A click on the sorted column reverses it, a click on another sorts by that one
			ShowTab(2, 2);
			// ListView.OnColumnClick is protected, so it is invoked by reflection to raise
			// ColumnClick as a header click would.
			MethodInfo onColumnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
			onColumnClick.Invoke(guests, new object[] { new ColumnClickEventArgs(0) });
			Assert.Equal("Web01", guests.Items[0].Text);
			// Column 1 of the credentials list is the username: the first click sorts it admin,
			// nobody, root, and a second click on the same column puts root first.
			onColumnClick.Invoke(credentials, new object[] { new ColumnClickEventArgs(1) });
			Assert.Equal(new string[] { "admin", "nobody", "root" }, new string[] { credentials.Items[0].SubItems[1].Text, credentials.Items[1].SubItems[1].Text, credentials.Items[2].SubItems[1].Text });
			onColumnClick.Invoke(credentials, new object[] { new ColumnClickEventArgs(1) });
			Assert.Equal("root", credentials.Items[0].SubItems[1].Text);
		}


		[Fact]
		public void CheckedGuestsOfferCategoriesAndCommands()
		{
			Show();
			ComboBox categories = Find<ComboBox>("categoryComboBox");
			// Checking a row is what fills the categories; with no row checked the category list
			// is empty.
			Row("Web01").Checked = true;
			Assert.Contains("Snapshot Commands", new ArrayList(categories.Items).ToArray());

			categories.Text = "Power Commands";
			Assert.Contains("pause", new ArrayList(Find<ComboBox>("commandComboBox").Items).ToArray());

			Button selectAll = Find<Button>("selectAllButton");
			// The same button toggles: the first click checks both rows, and the second clears
			// them and empties the category list.
			selectAll.PerformClick();
			Assert.Equal(2, Find<ListView>("guestListView").CheckedItems.Count);
			selectAll.PerformClick();
			Assert.Empty(Find<ListView>("guestListView").CheckedItems);
			Assert.Empty(categories.Items);
		}


		[Fact]
		public void SimulateWritesAScriptWithPasswordVariables()
		{
			Show();
			// Both guests are checked, and both use Guest Admin on a Lab Admin host, yet each
			// password variable must be declared only once.
			Find<Button>("selectAllButton").PerformClick();
			Choose("Guest OS Commands", "listProcessesInGuest");
			Find<Button>("simulateButton").PerformClick();
			RichTextBox console = Find<RichTextBox>("consoleRichTextBox");
			TestFolder.WaitFor(() => console.Text.Contains("PAUSE"));

			//Console › Save writes the script a line for each "\n"
			string[] lines = console.Text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Contains(String.Format("SET VMRUN_PATH=\"{0}\"", TestFolder.StubPath), lines);
			// The assertions pin the variable name as the credentials name in capitals with spaces
			// turned into underscores, Lab Admin becoming LAB_ADMIN_PASSWORD, set to ? instead of
			// the password.
			Assert.Single(Array.FindAll(lines, line => line == "SET LAB_ADMIN_PASSWORD=?"));
			Assert.Single(Array.FindAll(lines, line => line == "SET GUEST_ADMIN_PASSWORD=?"));
			// The Web01 line passes the host login as -u/-p and the guest login as -gu/-gp,
			// followed by the command and the quoted vmx path.
			Assert.Contains(String.Format("%VMRUN_PATH% -T ws -u root -p %LAB_ADMIN_PASSWORD% -gu admin -gp %GUEST_ADMIN_PASSWORD% listProcessesInGuest \"{0}\"", web01), lines);
			Assert.Equal("PAUSE", lines[lines.Length - 1]);
			// The three stored passwords all end in pw, so none of them may appear in the script
			// text.
			Assert.DoesNotContain("pw", console.Text);

			//A run that fails on the way, here on a Guest removed from vmrunGUI.xml since the list was loaded, says why and gives the tabs back
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			store.RemoveGuest(web01, "ws01");
			store.SaveXml();
			((System.Threading.Thread)typeof(vmrunGUI).GetField("executeCommandThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Join();
			ShowTab(0, 0);
			Find<Button>("simulateButton").PerformClick();
			TestFolder.WaitFor(() => console.Text.Contains("vmrunGUI failed"));
			Assert.True(Find<TabPage>("guestTabPage").Enabled);
			// Abort is disabled again once the failed run has ended.
			Assert.False(Find<Button>("abortButton").Enabled);
		}


		[Fact]
		public void ExecuteShowsTheSafeLineAndColouredOutput()
		{
			Show();
			Row("Web01").Checked = true;
			Choose("General Commands", "list");
			Find<Button>("executeButton").PerformClick();
			RichTextBox console = Find<RichTextBox>("consoleRichTextBox");
			TestFolder.WaitFor(() => console.Text.Contains("vmrunGUI complete"));
			// Execute shows the vmrun path quoted and %HOST_PASSWORD% in place of the password,
			// unlike the per-credentials variables that Simulate writes.
			Assert.Contains(String.Format("\"{0}\" -T ws -u root -p %HOST_PASSWORD% list", TestFolder.StubPath), console.Text);
			Assert.DoesNotContain("hostpw", console.Text);
			// Ordinary output is green and not bold; ColourOf leaves the text selected, so
			// SelectionFont describes the same span.
			Assert.Equal(Color.Green, ColourOf(console, "Total running VMs"));
			Assert.False(console.SelectionFont.Bold);

			//Pause of a guest that is not running fails
			Choose("Power Commands", "pause");
			Find<Button>("executeButton").PerformClick();
			// The wait requires a complete marker after the Error: line, so the pause run has
			// ended and the earlier list run's marker is not mistaken for it.
			TestFolder.WaitFor(() => console.Text.Contains("Error:") && console.Text.LastIndexOf("vmrunGUI complete") > console.Text.IndexOf("Error:"));
			// vmrun error lines are coloured red.
			Assert.Equal(Color.Red, ColourOf(console, "Error:"));
		}


		[Fact]
		public void ExecuteAsksForParametersOnTheFormsThread()
		{
			Show();
			Row("Web01").Checked = true;
			Choose("Snapshot Commands", "snapshot");

			//Answers the dialog once it is shown on this thread, where the user's typing reaches it
			Timer answer = new Timer();
			// A Windows Forms Timer ticks on the thread that pumps messages, here the test thread
			// inside WaitFor. The InvokeRequired check skips any dialog owned by another thread,
			// and in that case the wait times out.
			answer.Interval = 100;
			answer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
					if (open is DynamicParameters && !open.InvokeRequired)
					{
						answer.Stop();
						// dynamicControl1 is the snapshot name, the command's only parameter here;
						// it ends up quoted after the vmx path.
						TestFolder.Find<TextBox>(open, "dynamicControl1").Text = "Before upgrade";
						TestFolder.Find<Button>(open, "okButton").PerformClick();
						return;
					}
			};
			answer.Start();
			Find<Button>("executeButton").PerformClick();
			RichTextBox console = Find<RichTextBox>("consoleRichTextBox");
			TestFolder.WaitFor(() => console.Text.Contains("vmrunGUI complete"));
			Assert.Contains(String.Format("snapshot \"{0}\" \"Before upgrade\"", web01), console.Text);
		}


		[Fact]
		public void AbortStopsvmrunAndExecuteRunsAgain()
		{
			//A vmrun that waits three seconds before it does the command
			string slow = TestFolder.vmrunScript("slow vmrun.exe", "sleep 3");
			ArrayList output;
			int rc;
			// Web01 is started first, so a pause would succeed if vmrun were left to finish.
			new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("start \"{0}\"", web01)).ExecuteCommand(30, out output, out rc);
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			// Only the form's vmrun path is slowed; the direct calls in this test still use
			// StubPath.
			store.SetvmrunPath(slow);
			store.SaveXml();

			Show();
			Row("Web01").Checked = true;
			Choose("Power Commands", "pause");
			Find<Button>("executeButton").PerformClick();
			RichTextBox console = Find<RichTextBox>("consoleRichTextBox");
			TestFolder.WaitFor(() => console.Text.Contains("pause"));
			// Abort comes about one second into the three-second delay, before vmrun acts.
			TestFolder.Wait(1);
			Find<Button>("abortButton").PerformClick();

			//Had vmrun gone on, Web01 would be paused by now
			TestFolder.Wait(4);
			// unpause returns false, so Web01 was never paused and the aborted process did not
			// reach the command.
			Assert.False(new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("unpause \"{0}\"", web01)).ExecuteCommand(30, out output, out rc));

			// A second Execute after Abort must run to completion, so the abort left the form
			// ready for the next command.
			Choose("General Commands", "list");
			Find<Button>("executeButton").PerformClick();
			TestFolder.WaitFor(() => console.Text.Contains("vmrunGUI complete"));
		}


		private Color ColourOf(RichTextBox console, string text)
		{
			console.Select(console.Text.IndexOf(text), text.Length);
			return console.SelectionColor;
		}


		[Fact]
		public void GuestStatusFollowsvmrunList()
		{
			//A host whose list fails: the stand-in knows no host type gsx
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			store.SetHost(null, "old01", "gsx", "", "", "", "");
			store.AddGuest("Old01", "old01", "/vms/Old01/Old01.vmx", "", "Guest Admin");
			store.SaveXml();
			Show();
			// The icons the tests expect are 1 for a stored guest that is not running, 0 for a
			// running one, and 3 when the host's list fails.
			TestFolder.WaitFor(() => Row("Web01").ImageIndex == 1 && Row("Old01").ImageIndex == 3);

			ArrayList output;
			int rc;
			// Web01 is started outside the form, so the form sees the change only when it lists
			// again.
			new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("start \"{0}\"", web01)).ExecuteCommand(30, out output, out rc);

			//Removing the unused credentials reloads the lists, and the status follows at once
			ShowTab(2, 2);
			ListView credentials = Find<ListView>("managedCredentialsListView");
			foreach (ListViewItem item in credentials.Items)
				item.Selected = (item.Text == "Spare");
			Find<Button>("removeCredentialsButton").PerformClick();
			// Waiting on both rows shows that the reload took status from a new vmrun list.
			TestFolder.WaitFor(() => Row("Web01").ImageIndex == 0 && Row("App01").ImageIndex == 1);
		}
	}
}
