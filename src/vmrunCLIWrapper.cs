using System;
using System.Collections;
using System.Diagnostics;

namespace Welsavio
{
	/// <summary>
	/// Builds the vmrun command line for one Host and command, and runs vmrun with it.
	/// </summary>
	class vmrunCLIWrapper
	{
		private string _vmrunPath;
		private string _arguments;
		private string _passwordSafeArguments;
		
		
		public vmrunCLIWrapper(string vmrunPath, string hostType, string hostArguments, string hostUsername, string hostPassword, string guestUsername, string guestPassword, string commandArguments)
		{
			_vmrunPath = vmrunPath;
			
			//The Host type and the Host's own connection arguments e.g. -h https://esx01/sdk
			string arguments = String.Format("-T {0}", QuoteValue(hostType));
			
			if (!String.IsNullOrEmpty(hostArguments))
			{
				arguments += String.Format(" {0}", hostArguments);
			}
			
			_arguments = arguments;
			_passwordSafeArguments = arguments;
			
			//Host credentials are only passed when the Host has some
			if (!String.IsNullOrEmpty(hostUsername))
			{
				_arguments += String.Format(" -u {0} -p {1}", QuoteValue(hostUsername), QuoteValue(hostPassword));
				_passwordSafeArguments += String.Format(" -u {0} -p %HOST_PASSWORD%", QuoteValue(hostUsername));
			}
			
			//Guest credentials are only passed when the command logs in to the Guest
			if (!String.IsNullOrEmpty(guestUsername))
			{
				_arguments += String.Format(" -gu {0} -gp {1}", QuoteValue(guestUsername), QuoteValue(guestPassword));
				_passwordSafeArguments += String.Format(" -gu {0} -gp %GUEST_PASSWORD%", QuoteValue(guestUsername));
			}
			
			//The command, the quoted vmx path and the parameters
			_arguments += String.Format(" {0}", commandArguments);
			_passwordSafeArguments += String.Format(" {0}", commandArguments);
		}
		
		
		/// <summary>
		/// The command line with the passwords written as %HOST_PASSWORD% and %GUEST_PASSWORD%
		/// </summary>
		public string PasswordSafeArguments
		{
			get { return _passwordSafeArguments; }
		}
		
		
		/// <summary>
		/// Runs vmrun and waits for it at most timeoutSeconds. The output lines of vmrun, or the
		/// reason it could not run, come back in output; true only when vmrun returned 0. When the
		/// calling thread is aborted, vmrun is stopped as well.
		/// </summary>
		public bool ExecuteCommand(int timeoutSeconds, out ArrayList output, out int returnCode)
		{
			ArrayList lines = new ArrayList();
			output = lines;
			returnCode = -1;
			
			Process process = new Process();
			process.StartInfo.FileName = _vmrunPath;
			process.StartInfo.Arguments = _arguments;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			
			//Collect the lines of both streams as vmrun writes them
			DataReceivedEventHandler addLine = delegate(object sender, DataReceivedEventArgs e)
			{
				if (e.Data != null)
				{
					lock (lines)
					{
						lines.Add(e.Data);
					}
				}
			};
			process.OutputDataReceived += addLine;
			process.ErrorDataReceived += addLine;
			
			try
			{
				process.Start();
			}
			catch (Exception err)
			{
				lines.Add(err.Message);
				return false;
			}
			
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			
			bool ended = false;
			try
			{
				ended = process.WaitForExit(timeoutSeconds * 1000);
			}
			finally
			{
				//vmrun did not end in time, or the thread waiting for it was aborted: vmrun is stopped too
				if (!ended)
				{
					try
					{
						process.Kill();
					}
					catch (InvalidOperationException)
					{
						//It ended after all
					}
				}
			}
			
			if (!ended)
			{
				process.WaitForExit();
				
				lock (lines)
				{
					lines.Add(String.Format("vmrun did not end within {0} seconds and was stopped.", timeoutSeconds));
				}
				return false;
			}
			
			//Wait for the last lines of output to arrive
			process.WaitForExit();
			returnCode = process.ExitCode;
			process.Close();
			
			return (returnCode == 0);
		}
		
		
		private static string QuoteValue(string value)
		{
			//Values with spaces (and empty values) are quoted so that they stay one argument
			if (value == null || value.Length == 0 || value.IndexOf(' ') >= 0)
			{
				return String.Format("\"{0}\"", value);
			}
			
			return value;
		}
		
	} //end class
} //end namespace
