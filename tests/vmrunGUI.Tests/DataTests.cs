/*
 * Checks the command and VIX metadata the program reads. A vmrunInfoXmlWrapper is asked for
 * categories, commands, typed parameters and per-command flags, each filtered by a list of host
 * types. A vixInfoWrapper is pointed at temporary folders and at the vmrun at TestFolder.StubPath.
 * The assertions pin two rules: adding a host type to the list can take commands away, and every
 * command offered to a host type has a hint and consistent VMX and guest-login flags.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Xunit;

namespace Welsavio.Tests
{
	public class DataTests
	{
		/// <summary>
		/// xUnit builds a fresh DataTests instance for each test method, so each test gets its own
		/// wrapper.
		/// </summary>
		private vmrunInfoXmlWrapper vmrunInfo = new vmrunInfoXmlWrapper();


		[Fact]
		public void CommandsNarrowToWhatEveryHostTypeSupports()
		{
			// A list of several host types yields only what all of them support: with ws alone,
			// pause and clone are offered; with ws and esx, both drop out while start stays.
			ArrayList ws = new ArrayList { "ws" };
			ArrayList wsAndEsx = new ArrayList { "ws", "esx" };

			Assert.Equal(new object[] { "Power Commands", "Snapshot Commands", "Guest OS Commands", "General Commands" }, vmrunInfo.GetvmrunCommandCategories(ws).ToArray());
			Assert.Contains("pause", vmrunInfo.GetvmrunCommands("Power Commands", ws).ToArray());
			Assert.Contains("clone", vmrunInfo.GetvmrunCommands("General Commands", ws).ToArray());
			Assert.DoesNotContain("listRegisteredVM", vmrunInfo.GetvmrunCommands("General Commands", ws).ToArray());

			Assert.DoesNotContain("pause", vmrunInfo.GetvmrunCommands("Power Commands", wsAndEsx).ToArray());
			Assert.DoesNotContain("clone", vmrunInfo.GetvmrunCommands("General Commands", wsAndEsx).ToArray());
			Assert.Contains("start", vmrunInfo.GetvmrunCommands("Power Commands", wsAndEsx).ToArray());
			// Asked for player alone, the wrapper offers no Snapshot Commands category.
			Assert.DoesNotContain("Snapshot Commands", vmrunInfo.GetvmrunCommandCategories(new ArrayList { "player" }).ToArray());
		}


		[Fact]
		public void ParametersComeBackTypedInvmrunOrder()
		{
			// Parameters come back in argument order: index 0 of start is the gui/nogui list, and
			// index 3 of runProgramInGuest is the program path, after three entries that begin
			// with the -noWait flag.
			vmrunInfoXmlWrapper.CommandParameter[] start = vmrunInfo.GetCommandParameters("start");
			Assert.Equal(vmrunInfoXmlWrapper.CommandParameterType.list, start[0].type);
			Assert.Equal(new object[] { "gui", "nogui" }, start[0].items.ToArray());

			vmrunInfoXmlWrapper.CommandParameter[] run = vmrunInfo.GetCommandParameters("runProgramInGuest");
			Assert.Equal("-noWait", run[0].name);
			Assert.Equal(vmrunInfoXmlWrapper.CommandParameterType.boolean, run[0].type);
			Assert.Equal("Program path", run[3].name);
			Assert.Equal(vmrunInfoXmlWrapper.CommandParameterType.text, run[3].type);

			// A command without parameters gives an empty array rather than null, since
			// Assert.Empty would throw on null.
			Assert.Empty(vmrunInfo.GetCommandParameters("list"));
		}


		[Fact]
		public void EveryCommandSaysWhetherItNeedsAVmxAndAGuestLogin()
		{
			// Walks every category and command reachable from each of seven host types, so each
			// command is checked once for every host type that offers it.
			foreach (string hostType in new string[] { "ws", "player", "fusion", "server", "server1", "esx", "vc" })
			{
				Assert.NotNull(vmrunInfo.ConvertTypeToFriendlyName(hostType));
				foreach (string category in vmrunInfo.GetvmrunCommandCategories(new ArrayList { hostType }))
				{
					foreach (string command in vmrunInfo.GetvmrunCommands(category, new ArrayList { hostType }))
					{
						Assert.Equal(category == "Guest OS Commands", vmrunInfo.CommandRequiresGuestLogin(command));
						Assert.Equal(command != "list" && command != "listRegisteredVM", vmrunInfo.CommandRequiresVMXPath(command));
						Assert.NotEmpty(vmrunInfo.GetCommandHint(command));
					}
				}
			}
		}


		[Fact]
		public void VIXVersionAndImplementationDirectoriesAreCheckedInTheGivenFolder()
		{
			// Each TestFolder is a new, empty temporary directory, so the implementation
			// directories start out missing.
			string folder = new TestFolder().Path;
			vixInfoWrapper vixInfo = new vixInfoWrapper();

			//The version file beside the stand-in carries the latest version
			Assert.True(vixInfo.CheckLatestVIXAPIInstalled(TestFolder.StubPath));

			// Both a nonexistent folder and an empty one report false before the expected
			// subfolders exist.
			Assert.False(vixInfo.ImplementationDirectoriesExist(Path.Combine(folder, "missing"), false));
			Assert.False(vixInfo.ImplementationDirectoriesExist(folder, false));

			// The expected directory names are read from the program's own vixInfo resource, so
			// the test follows that list instead of repeating it.
			XmlDocument vixInfoXml = new XmlDocument();
			vixInfoXml.LoadXml(Welsavio.Properties.Resources.vixInfo_Xml);
			foreach (XmlNode name in vixInfoXml.SelectNodes("vix/implementation_directories/*/name"))
				Directory.CreateDirectory(Path.Combine(folder, name.InnerText));
			Assert.True(vixInfo.ImplementationDirectoriesExist(folder, false));
		}


		[Fact]
		public void NovmrunFoundLeavesThePathNull()
		{
			// path starts out non-null, so the assertion proves that DeterminevmrunPath clears it
			// through ref when no vmrun is found.
			string path = "set";
			Assert.False(new vixInfoWrapper().DeterminevmrunPath(ref path, false));
			Assert.Null(path);
		}
	}
}
