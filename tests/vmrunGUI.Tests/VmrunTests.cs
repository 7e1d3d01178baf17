/*
 * Calls vmrunCLIWrapper on its own and checks its boolean result, the exit code in rc and the
 * output lines. It runs against the vmrun at StubPath, a path with no executable, and /bin/echo.
 * The echo test shows the constructor's order: vmrun path, host type, host arguments, host user
 * and password, guest user and password, then the command text.
 */
using System;
using System.Collections;
using Xunit;

namespace Welsavio.Tests
{
	public class VmrunTests
	{
		[Fact]
		public void StartThenListThroughTheStandIn()
		{
			string vmx = new TestFolder().Vmx("Web01");
			ArrayList output;
			int rc;

			// A successful start returns true with exit code 0; list then prints a count line
			// first and the running vmx paths after it.
			Assert.True(new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, String.Format("start \"{0}\" nogui", vmx)).ExecuteCommand(30, out output, out rc));
			Assert.Equal(0, rc);

			Assert.True(new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, "list").ExecuteCommand(30, out output, out rc));
			Assert.StartsWith("Total running VMs: ", (string)output[0]);
			Assert.Contains(vmx, output.ToArray());
		}


		[Fact]
		public void FailingCommandGivesItsErrorLine()
		{
			ArrayList output;
			int rc;

			Assert.False(new vmrunCLIWrapper(TestFolder.StubPath, "ws", "", null, null, null, null, "start \"/no/such/Web01.vmx\"").ExecuteCommand(30, out output, out rc));
			Assert.NotEqual(0, rc);
			// On failure, the first output line is vmrun's Error: message.
			Assert.StartsWith("Error:", (string)output[0]);
		}


		[Fact]
		public void MissingvmrunGivesALine()
		{
			ArrayList output;
			int rc;

			Assert.False(new vmrunCLIWrapper("/no/such/vmrun.exe", "ws", "", null, null, null, null, "list").ExecuteCommand(30, out output, out rc));
			Assert.NotEqual(0, rc);
			// With no executable to start, the wrapper still returns exactly one output line.
			Assert.Single(output);
		}


		[Fact]
		public void PasswordsReachvmrunButNotTheSafeLine()
		{
			//echo prints the command line that it is given
			vmrunCLIWrapper cli = new vmrunCLIWrapper("/bin/echo", "esx", "-h https://esx01:443/sdk", "root", "hostpw", "admin", "guestpw", "listProcessesInGuest \"[ds1] Web01/Web01.vmx\"");
			ArrayList output;
			int rc;

			Assert.True(cli.ExecuteCommand(30, out output, out rc));
			// echo receives the real passwords and the vmx path without its quotes, so the quoted
			// text reached the program as one argument.
			Assert.Equal("-T esx -h https://esx01:443/sdk -u root -p hostpw -gu admin -gp guestpw listProcessesInGuest [ds1] Web01/Web01.vmx", output[0]);
			// PasswordSafeArguments keeps the quotes and replaces both passwords with
			// %HOST_PASSWORD% and %GUEST_PASSWORD%.
			Assert.Equal("-T esx -h https://esx01:443/sdk -u root -p %HOST_PASSWORD% -gu admin -gp %GUEST_PASSWORD% listProcessesInGuest \"[ds1] Web01/Web01.vmx\"", cli.PasswordSafeArguments);
		}
	}
}
