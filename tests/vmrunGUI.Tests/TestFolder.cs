using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

//The forms and the stand-in's state file are shared, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welsavio.Tests
{
	/// <summary>
	/// A temporary working folder for one test, and the ways the tests reach the program.
	/// </summary>
	class TestFolder
	{
		public static readonly string StubPath = FindStub();
		public readonly string Path;
		public readonly string XmlPath;


		public TestFolder()
		{
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vmrunGUI.Tests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			XmlPath = System.IO.Path.Combine(Path, "vmrunGUI.xml");
		}


		//Makes an empty vmx file in the folder; the stand-in refuses local vmx paths that do not exist
		public string Vmx(string name)
		{
			string vmx = System.IO.Path.Combine(Path, name + " VM.vmx");
			File.WriteAllText(vmx, "");
			return vmx;
		}


		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}


		//A vmrun beside the stand-in that runs the shell lines first, then the stand-in
		public static string vmrunScript(string name, string shellLines)
		{
			string script = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(StubPath), name);
			File.WriteAllText(script, String.Format("#!/bin/sh\n{0}\nexec mono \"{1}\" \"$@\"\n", shellLines, StubPath));
			System.Diagnostics.Process.Start("chmod", String.Format("+x \"{0}\"", script)).WaitForExit();
			return script;
		}


		public static void Wait(int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			WaitFor(() => DateTime.Now > end);
		}


		//Pumps the message loop, so that worker threads can Invoke onto the forms, until done
		public static void WaitFor(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}


		//The stand-in vmrun.exe that the test project builds into stubs/vmrun/bin, with a fresh state
		private static string FindStub()
		{
			DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!File.Exists(System.IO.Path.Combine(folder.FullName, "stubs/vmrun/bin/vmrun.exe")))
				folder = folder.Parent;
			File.Delete(System.IO.Path.Combine(folder.FullName, "stubs/vmrun/bin/vmrun.state"));
			return System.IO.Path.Combine(folder.FullName, "stubs/vmrun/bin/vmrun.exe");
		}
	}
}
