/*
 * Drives the Credentials, Host, Guest and DynamicParameters dialogs as a user would: it finds
 * their controls by name with TestFolder.Find, sets text and clicks buttons. It then reads
 * vmrunGUI.xml back through a new vmrunGUIXmlWrapper to see what was stored. Each test works in
 * its own TestFolder, and whatever a dialog needs, such as credentials or hosts, is saved to that
 * folder's XML before the dialog is constructed. The Guest tests first start or register VMs
 * through vmrunCLIWrapper so vmrun has something to list. They wait with TestFolder.WaitFor,
 * because the vmx combo box fills only after the dialog is shown.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Welsavio.Tests
{
	public class DialogTests
	{
		[Fact]
		public void CredentialsSaveStoresThemEncrypted()
		{
			TestFolder folder = new TestFolder();
			Credentials dialog = new Credentials(null, folder.XmlPath);
			// PerformClick raises Click only on a visible, enabled button, so each dialog is shown
			// before its fields are filled.
			dialog.Show();
			TestFolder.Find<TextBox>(dialog, "nameTextBox").Text = "Lab Admin";
			TestFolder.Find<TextBox>(dialog, "usernameTextBox").Text = "root";
			TestFolder.Find<TextBox>(dialog, "passwordTextBox").Text = "s3cret";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();

			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal("Lab Admin", dialog.CredentialsName);
			string username, password;
			// A fresh wrapper reads the file from disk, which proves the entry was written and not
			// just kept in the dialog's own wrapper.
			new vmrunGUIXmlWrapper(folder.XmlPath).GetCredentials("Lab Admin", out username, out password);
			Assert.Equal("root", username);
			Assert.Equal("s3cret", password);
			// The plain password appears nowhere in the file, yet GetCredentials returns it, so
			// the stored form can be turned back into the password.
			Assert.DoesNotContain("s3cret", File.ReadAllText(folder.XmlPath));
		}


		[Fact]
		public void HostSaveStoresWhatTheMainFormReads()
		{
			TestFolder folder = new TestFolder();
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			// Saved before the Host dialog is built, so the credentials name chosen later refers
			// to an existing entry.
			store.SetCredentials(null, "Lab Admin", "root", "a");
			store.SaveXml();

			Host dialog = new Host(null, folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			TestFolder.Find<TextBox>(dialog, "nameTextBox").Text = "esx01";
			TestFolder.Find<ComboBox>(dialog, "typeComboBox").Text = "VMware ESX/ESXi";
			// Choosing the ESX type fills in port 443 without the test typing it.
			Assert.Equal("443", TestFolder.Find<TextBox>(dialog, "portTextBox").Text);
			TestFolder.Find<TextBox>(dialog, "addressTextBox").Text = "esx01.lab";
			TestFolder.Find<ComboBox>(dialog, "credentialsComboBox").Text = "Lab Admin";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();

			store = new vmrunGUIXmlWrapper(folder.XmlPath);
			Assert.Equal("esx", store.GetHostType("esx01"));
			Assert.Equal("-h https://esx01.lab:443/sdk", store.GetHostChildNodeInnerText("esx01", "arguments"));
			Assert.Equal("Lab Admin", store.GetHostChildNodeInnerText("esx01", "credentials"));

			//Edit shows the values again, and an optional type saved as Local takes no address
			dialog = new Host("esx01", folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			Assert.Equal("VMware ESX/ESXi", TestFolder.Find<ComboBox>(dialog, "typeComboBox").Text);
			Assert.Equal("esx01.lab", TestFolder.Find<TextBox>(dialog, "addressTextBox").Text);
			TestFolder.Find<ComboBox>(dialog, "typeComboBox").Text = "VMware Server 2.0";
			TestFolder.Find<CheckBox>(dialog, "localCheckBox").Checked = true;
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();

			store = new vmrunGUIXmlWrapper(folder.XmlPath);
			// The stored type is the short name server, not the friendly name shown in the combo
			// box.
			Assert.Equal("server", store.GetHostType("esx01"));
			Assert.Equal("", store.GetHostChildNodeInnerText("esx01", "arguments"));
		}


		[Fact]
		public void HostWithoutANameIsNotSaved()
		{
			TestFolder folder = new TestFolder();
			Host dialog = new Host(null, folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			// Only the type is set, so the empty name has to stop the save.
			TestFolder.Find<ComboBox>(dialog, "typeComboBox").Text = "VMware Workstation";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();

			// The dialog stays open with no result, and not even an XML file is created.
			Assert.True(dialog.Visible);
			Assert.Equal(DialogResult.None, dialog.DialogResult);
			Assert.False(File.Exists(folder.XmlPath));
			dialog.Close();
		}


		[Fact]
		public void GuestVmxListComesFromListRegisteredVMOrElseList()
		{
			TestFolder folder = new TestFolder();
			// Web01 is started on a ws host and App01 is registered on esx, so each host type's
			// list holds a known entry.
			string running = folder.Vmx("Web01");
			ArrayList output;
			int rc;
			new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("start \"{0}\"", running)).ExecuteCommand(30, out output, out rc);
			new vmrunCLIWrapper(TestFolder.StubPath, "esx", "", null, null, null, null, "register \"[ds1] App01/App01.vmx\"").ExecuteCommand(30, out output, out rc);

			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			// With only the esx host stored, the combo box shows the registered datastore path and
			// not the running local vmx.
			store.SetHost(null, "esx01", "esx", "esx01", "443", "-h https://esx01:443/sdk", "");
			store.SaveXml();
			Guest dialog = new Guest(null, null, folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			ComboBox vmxComboBox = TestFolder.Find<ComboBox>(dialog, "vmxComboBox");
			TestFolder.WaitFor(() => vmxComboBox.Items.Count > 0);
			Assert.Contains("[ds1] App01/App01.vmx", new ArrayList(vmxComboBox.Items).ToArray());
			Assert.DoesNotContain(running, new ArrayList(vmxComboBox.Items).ToArray());
			dialog.Close();

			// Swapping in a ws host, which has no listRegisteredVM command, makes the list come
			// from running VMs, so the started vmx now appears.
			store.RemoveHost("esx01");
			store.SetHost(null, "ws01", "ws", "", "", "", "");
			store.SaveXml();
			dialog = new Guest(null, null, folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			vmxComboBox = TestFolder.Find<ComboBox>(dialog, "vmxComboBox");
			TestFolder.WaitFor(() => vmxComboBox.Items.Count > 0);
			Assert.Contains(running, new ArrayList(vmxComboBox.Items).ToArray());
			dialog.Close();

			//Of two Hosts chosen one after the other, only the last one's Guests are listed, once each, though the first answers later
			string app = folder.Vmx("App01");
			new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("start \"{0}\"", app)).ExecuteCommand(30, out output, out rc);
			store.SetHost(null, "esx01", "esx", "esx01", "443", "-h https://esx01:443/sdk", "");
			store.SaveXml();
			// This vmrun sleeps three seconds before any call whose arguments mention esx, so the
			// esx01 request is still pending when ws01 is chosen one second later.
			dialog = new Guest(null, null, folder.XmlPath, TestFolder.vmrunScript("slow esx vmrun.exe", "case \"$*\" in *esx*) sleep 3;; esac"));
			dialog.Show();
			vmxComboBox = TestFolder.Find<ComboBox>(dialog, "vmxComboBox");
			TestFolder.Find<ComboBox>(dialog, "hostComboBox").Text = "esx01";
			TestFolder.Wait(1);
			TestFolder.Find<ComboBox>(dialog, "hostComboBox").Text = "ws01";
			TestFolder.WaitFor(() => vmxComboBox.Items.Count > 0);
			// Four seconds covers the three-second delay with some slack, so the late esx reply
			// has arrived before the list is checked.
			TestFolder.Wait(4);
			Assert.DoesNotContain("[ds1] App01/App01.vmx", new ArrayList(vmxComboBox.Items).ToArray());
			Assert.Single(vmxComboBox.Items, app);
			dialog.Close();
		}


		[Fact]
		public void GuestSaveRefusesAPathThatIsNotAVmx()
		{
			TestFolder folder = new TestFolder();
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			store.SetCredentials(null, "Guest Admin", "admin", "a");
			store.SetHost(null, "ws01", "ws", "", "", "", "");
			store.SaveXml();

			Guest dialog = new Guest(null, null, folder.XmlPath, TestFolder.StubPath);
			dialog.Show();
			// The path ends in .txt, which fails the vmx check even though every other field is
			// valid.
			TestFolder.Find<ComboBox>(dialog, "vmxComboBox").Text = "/vms/Web01/Web01.txt";
			TestFolder.Find<TextBox>(dialog, "nameTextBox").Text = "Web01";
			TestFolder.Find<ComboBox>(dialog, "credentialsComboBox").Text = "Guest Admin";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();
			Assert.True(dialog.Visible);
			// While the dialog refuses, nothing reaches the file, so the host still has no guests.
			Assert.Empty(new vmrunGUIXmlWrapper(folder.XmlPath).GetGuestsFromHost("ws01"));

			//Each Save shows only the error of the check that fails now
			ErrorProvider errors = (ErrorProvider)typeof(Guest).GetField("ep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
			Assert.NotEqual("", errors.GetError(TestFolder.Find<ComboBox>(dialog, "vmxComboBox")));
			TestFolder.Find<ComboBox>(dialog, "vmxComboBox").Text = "/vms/Web01/Web01.vmx";
			// Fixing the path and emptying the name changes which check fails.
			TestFolder.Find<TextBox>(dialog, "nameTextBox").Text = "";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();
			Assert.Equal("", errors.GetError(TestFolder.Find<ComboBox>(dialog, "vmxComboBox")));
			Assert.NotEqual("", errors.GetError(TestFolder.Find<TextBox>(dialog, "nameTextBox")));

			TestFolder.Find<TextBox>(dialog, "nameTextBox").Text = "Web01";
			TestFolder.Find<Button>(dialog, "addButton").PerformClick();
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			// The chosen credentials are stored on the guest entry, which is looked up by vmx path
			// and host.
			Assert.Equal("Guest Admin", new vmrunGUIXmlWrapper(folder.XmlPath).GetGuestChildNodeInnerText("/vms/Web01/Web01.vmx", "ws01", "credentials"));
		}


		[Fact]
		public void DynamicParametersBuildTheArgumentString()
		{
			// Controls are named dynamicControl1, 2 and so on in the order of the Add calls, so
			// dynamicControl4 is the second text parameter.
			DynamicParameters dialog = new DynamicParameters("test");
			dialog.AddListParameter("Mode", new ArrayList { "soft", "hard" }, "hint");
			dialog.AddBooleanParameter("-noWait", "hint");
			dialog.AddTextParameter("Empty", "hint");
			dialog.AddTextParameter("Text", "hint");
			dialog.Show();
			TestFolder.Find<ComboBox>(dialog, "dynamicControl1").SelectedIndex = 1;
			TestFolder.Find<CheckBox>(dialog, "dynamicControl2").Checked = true;
			TestFolder.Find<TextBox>(dialog, "dynamicControl4").Text = "say \"hi\" C:\\dir\\";
			TestFolder.Find<Button>(dialog, "okButton").PerformClick();
			// Worked example: the list gives hard, the checked flag gives -noWait, and the empty
			// text adds nothing. The text is quoted, its inner quotes are escaped with a
			// backslash, and its trailing backslash is doubled so it cannot escape the closing
			// quote: say "hi" C:\dir\ becomes "say \"hi\" C:\dir\\".
			Assert.Equal("hard -noWait \"say \\\"hi\\\" C:\\dir\\\\\"", dialog.ArgumentString);

			dialog = new DynamicParameters("test");
			dialog.AddBooleanParameter("-noWait", "hint");
			dialog.Show();
			TestFolder.Find<Button>(dialog, "okButton").PerformClick();
			// With only an unchecked flag there is nothing to pass, and ArgumentString is null
			// rather than empty.
			Assert.Null(dialog.ArgumentString);
		}
	}
}
