/*
 * Exercises vmrunGUIXmlWrapper directly. Entries are set through its methods and read back either
 * from the same instance or, after SaveXml, from a new instance on the same file. The tests cover
 * the empty starting state, password storage, guest lists per host, which credentials count as in
 * use, and renames of hosts and credentials that must carry references along with them.
 */
using System;
using System.IO;
using Xunit;

namespace Welsavio.Tests
{
	public class StoreTests
	{
		[Fact]
		public void WhatIsSavedReadsBackInANewWrapper()
		{
			TestFolder folder = new TestFolder();
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(folder.XmlPath);
			// No XML file exists yet in a new TestFolder, and the wrapper reports no hosts and an
			// empty vmrun path.
			Assert.Empty(store.GetHostNames());
			Assert.Equal("", store.GetvmrunPath());

			store.SetvmrunPath(TestFolder.StubPath);
			store.SetCredentials(null, "Lab Admin", "root", "s3cret pass");
			store.SetHost(null, "ws01", "ws", "", "", "", "Lab Admin");
			store.AddGuest("Web01", "ws01", @"C:\VMs\Web01\Web01.vmx", "Ubuntu Linux", "Lab Admin");
			store.AddGuest("App01", "ws01", @"C:\VMs\App01\App01.vmx", "", "Lab Admin");
			store.SaveXml();
			// The password contains a space; the file is searched for its first word only, and the
			// whole value is compared after reloading.
			Assert.DoesNotContain("s3cret", File.ReadAllText(folder.XmlPath));

			store = new vmrunGUIXmlWrapper(folder.XmlPath);
			string username, password;
			store.GetCredentials("Lab Admin", out username, out password);
			Assert.Equal("root", username);
			Assert.Equal("s3cret pass", password);
			Assert.Equal(TestFolder.StubPath, store.GetvmrunPath());
			Assert.Equal("ws", store.GetHostType("ws01"));
			// Guests come back in the order they were added.
			Assert.Equal(new object[] { @"C:\VMs\Web01\Web01.vmx", @"C:\VMs\App01\App01.vmx" }, store.GetGuestsFromHost("ws01").ToArray());
			Assert.Equal("Ubuntu Linux", store.GetGuestChildNodeInnerText(@"C:\VMs\Web01\Web01.vmx", "ws01", "description"));

			store.RemoveGuest(@"C:\VMs\Web01\Web01.vmx", "ws01");
			// Removal is keyed by vmx path and host, and the other guest stays.
			Assert.Equal(new object[] { @"C:\VMs\App01\App01.vmx" }, store.GetGuestsFromHost("ws01").ToArray());
		}


		[Fact]
		public void CredentialsInUseAndUnknownCredentials()
		{
			// Nothing is saved in this test; every check reads the wrapper's in-memory state.
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(new TestFolder().XmlPath);
			store.SetCredentials(null, "Host Admin", "root", "a");
			store.SetCredentials(null, "Guest Admin", "admin", "b");
			store.SetCredentials(null, "Spare", "nobody", "c");
			store.SetHost(null, "esx01", "esx", "esx01", "443", "-h https://esx01:443/sdk", "Host Admin");
			store.AddGuest("Web01", "esx01", "[ds1] Web01/Web01.vmx", "", "Guest Admin");

			// A credentials name counts as in use when either a host or a guest refers to it.
			Assert.True(store.CredentialsInUse("Host Admin"));
			Assert.True(store.CredentialsInUse("Guest Admin"));
			Assert.False(store.CredentialsInUse("Spare"));

			string username, password;
			// An unknown name gives null for both outputs instead of throwing.
			store.GetCredentials("Unknown", out username, out password);
			Assert.Null(username);
			Assert.Null(password);
			// The empty name also yields a null password.
			store.GetCredentials("", out username, out password);
			Assert.Null(password);
		}


		[Fact]
		public void RenamesKeepGuestsAndCarryCredentials()
		{
			vmrunGUIXmlWrapper store = new vmrunGUIXmlWrapper(new TestFolder().XmlPath);
			store.SetCredentials(null, "Admin", "root", "a");
			store.SetHost(null, "ws01", "ws", "", "", "", "Admin");
			store.SetHost(null, "ws02", "ws", "", "", "", "");
			store.AddGuest("Web01", "ws01", "/vms/web01.vmx", "", "Admin");
			// The same vmx path is a guest of two hosts, so a guest is identified by path and host
			// together.
			store.AddGuest("Web01 copy", "ws02", "/vms/web01.vmx", "", "");

			// Passing the old name first renames the host: ws01 becomes lab01, and its type
			// changes to player in the same call.
			store.SetHost("ws01", "lab01", "player", "", "", "", "Admin");
			store.SetCredentials("Admin", "Lab Admin", "root", "a");

			Assert.Equal(new object[] { "lab01", "ws02" }, store.GetHostNames().ToArray());
			Assert.Equal("player", store.GetHostType("lab01"));
			Assert.True(store.GuestExists("/vms/web01.vmx", "lab01"));
			Assert.True(store.GuestExists("/vms/web01.vmx", "ws02"));
			// Renaming Admin also updates the host entry that referred to it, so the old name is
			// no longer in use.
			Assert.Equal("Lab Admin", store.GetHostChildNodeInnerText("lab01", "credentials"));
			Assert.Equal("lab01", store.GetGuestsByCredentials("Lab Admin")[0].host);
			Assert.False(store.CredentialsInUse("Admin"));
		}
	}
}
