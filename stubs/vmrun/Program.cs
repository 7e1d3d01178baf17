// STAND-IN: this is not VMware's vmrun.exe. It stands in for vmrun, the VIX command line that
// commands VMware hosts, so that vmrunGUI can be run and tested without VMware. It takes vmrun's
// flags and commands, keeps which VMs run, which are registered, their snapshots and guest
// variables in vmrun.state beside itself, and commands no real machine.
using System;
using System.IO;
using System.Collections;

namespace Welsavio.Stubs
{
	class vmrun
	{
		//Host types that run VMs on this machine, and those reached over the network
		private static readonly string[] localHostTypes = { "ws", "player", "fusion" };
		private static readonly string[] remoteHostTypes = { "server", "server1", "esx", "vc" };
		
		//Commands that log in to the guest operating system
		private static readonly string[] guestCommands = { "runprograminguest", "fileexistsinguest", "directoryexistsinguest",
			"setsharedfolderstate", "addsharedfolder", "removesharedfolder", "enablesharedfolders", "disablesharedfolders",
			"listprocessesinguest", "killprocessinguest", "runscriptinguest", "deletefileinguest", "createdirectoryinguest",
			"deletedirectoryinguest", "createtempfileinguest", "listdirectoryinguest", "copyfilefromhosttoguest",
			"copyfilefromguesttohost", "renamefileinguest", "capturescreen", "writevariable", "readvariable" };
		
		//The other commands that work on a vmx path
		private static readonly string[] vmxCommands = { "start", "stop", "reset", "suspend", "pause", "unpause", "installtools",
			"upgradevm", "snapshot", "listsnapshots", "reverttosnapshot", "deletesnapshot", "register", "unregister", "clone" };
		
		//The records of the state file: kind, vmx path and values, tab separated
		private static ArrayList state = new ArrayList();
		private static string statePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vmrun.state");
		
		
		static int Main(string[] args)
		{
			try
			{
				LoadState();
				Run(args);
				SaveState();
				return 0;
			}
			catch (VmrunException err)
			{
				Console.WriteLine("Error: {0}", err.Message);
				return 255;
			}
		}
		
		
		private static void Run(string[] args)
		{
			string hostType = "ws";
			string guestUser = null;
			string guestPassword = null;
			int i = 0;
			
			//The flags come before the command, each with its value
			while (i < args.Length && args[i].StartsWith("-"))
			{
				if (i + 1 >= args.Length)
					throw new VmrunException(String.Format("The flag {0} needs a value", args[i]));
				
				switch (args[i])
				{
					case "-T": hostType = args[i + 1].ToLower(); break;
					case "-gu": guestUser = args[i + 1]; break;
					case "-gp": guestPassword = args[i + 1]; break;
					// These flags are skipped, so this stub reaches no host and checks no host
					// login, whereas vmrun uses them to connect and log in to a remote host.
					case "-h": case "-P": case "-u": case "-p": break;
					default: throw new VmrunException(String.Format("Unknown flag: {0}", args[i]));
				}
				i += 2;
			}
			
			bool local = Array.IndexOf(localHostTypes, hostType) >= 0;
			if (!local && Array.IndexOf(remoteHostTypes, hostType) < 0)
				throw new VmrunException(String.Format("Unknown host type: {0}", hostType));
			
			if (i >= args.Length)
				throw new VmrunException("No command given");
			
			string command = args[i].ToLower();
			string[] rest = new string[args.Length - i - 1];
			Array.Copy(args, i + 1, rest, 0, rest.Length);
			
			//The commands that take no vmx path
			if (command == "list")
			{
				ArrayList running = new ArrayList();
				foreach (string[] record in state)
					if (record[0] == "power" && record[2] != "suspended")
						running.Add(record[1]);
				
				Console.WriteLine("Total running VMs: {0}", running.Count);
				foreach (string vmx in running)
					Console.WriteLine(vmx);
				return;
			}
			
			if (command == "listregisteredvm")
			{
				if (local)
					throw new VmrunException(String.Format("The host type {0} keeps no list of registered VMs", hostType));
				
				ArrayList registered = Find("registered", null);
				Console.WriteLine("Total registered VMs: {0}", registered.Count);
				foreach (string[] record in registered)
					Console.WriteLine(record[1]);
				return;
			}
			
			//Every other command works on a vmx path
			if (Array.IndexOf(guestCommands, command) < 0 && Array.IndexOf(vmxCommands, command) < 0)
				throw new VmrunException(String.Format("Unknown command: {0}", args[i]));
			if (rest.Length == 0)
				throw new VmrunException(String.Format("The command {0} needs the path of a vmx file", args[i]));
			
			string vmxPath = rest[0];
			if (local && !File.Exists(vmxPath))
				throw new VmrunException(String.Format("The virtual machine cannot be found: {0}", vmxPath));
			
			string power = GetPower(vmxPath);
			
			if (Array.IndexOf(guestCommands, command) >= 0)
			{
				if (guestUser == null || guestPassword == null)
					throw new VmrunException("The guest operating system needs a user name and password (-gu and -gp)");
				if (power != "on")
					throw new VmrunException(String.Format("The virtual machine is not running: {0}", vmxPath));
				
				RunGuestCommand(command, vmxPath, rest);
				return;
			}
			
			switch (command)
			{
				case "start":
					SetPower(vmxPath, "on");
					break;
					
				case "stop":
					NeedPower(vmxPath, power, "on", "paused");
					SetPower(vmxPath, null);
					break;
					
				case "reset":
					// The power state is only checked; nothing is reset here, unlike vmrun, which
					// resets the virtual machine.
					NeedPower(vmxPath, power, "on", "on");
					break;
					
				case "suspend":
					NeedPower(vmxPath, power, "on", "paused");
					SetPower(vmxPath, "suspended");
					break;
					
				case "pause":
					NeedPower(vmxPath, power, "on", "on");
					SetPower(vmxPath, "paused");
					break;
					
				case "unpause":
					NeedPower(vmxPath, power, "paused", "paused");
					SetPower(vmxPath, "on");
					break;
					
				case "installtools":
					NeedPower(vmxPath, power, "on", "on");
					break;
					
				case "upgradevm":
					if (power != null)
						throw new VmrunException(String.Format("The virtual machine must be powered off: {0}", vmxPath));
					break;
					
				case "snapshot":
					string snapshotName = NeedArgument(rest, 1, "a snapshot name");
					if (FindSnapshot(vmxPath, snapshotName) != null)
						throw new VmrunException(String.Format("A snapshot named {0} already exists", snapshotName));
					state.Add(new string[] { "snapshot", vmxPath, snapshotName });
					break;
					
				case "listsnapshots":
					ArrayList snapshots = Find("snapshot", vmxPath);
					Console.WriteLine("Total snapshots: {0}", snapshots.Count);
					foreach (string[] record in snapshots)
						Console.WriteLine(record[2]);
					break;
					
				case "reverttosnapshot":
					// Only checks that the snapshot exists and leaves the power state as it was,
					// whereas vmrun returns the virtual machine to that snapshot.
					NeedSnapshot(vmxPath, NeedArgument(rest, 1, "a snapshot name"));
					break;
					
				case "deletesnapshot":
					state.Remove(NeedSnapshot(vmxPath, NeedArgument(rest, 1, "a snapshot name")));
					break;
					
				case "register":
					if (Find("registered", vmxPath).Count > 0)
						throw new VmrunException(String.Format("The virtual machine is already registered: {0}", vmxPath));
					state.Add(new string[] { "registered", vmxPath });
					break;
					
				case "unregister":
					if (Find("registered", vmxPath).Count == 0)
						throw new VmrunException(String.Format("The virtual machine is not registered: {0}", vmxPath));
					state.Remove(Find("registered", vmxPath)[0]);
					break;
					
				case "clone":
					// Copies only the vmx file, and nothing for remote host types, ignoring any
					// full or linked argument, whereas vmrun clones the whole virtual machine and
					// needs full or linked.
					string destination = NeedArgument(rest, 1, "the destination vmx path");
					if (local)
						File.Copy(vmxPath, destination);
					break;
			}
		}
		
		
		private static void RunGuestCommand(string command, string vmxPath, string[] rest)
		{
			// Guest commands without a case here do nothing, and the guest password is never
			// checked, whereas vmrun logs in to the guest and carries them out.
			switch (command)
			{
				case "writevariable":
					string name = String.Format("{0}/{1}", NeedArgument(rest, 1, "a variable type"), NeedArgument(rest, 2, "a variable name"));
					foreach (string[] record in Find("variable", vmxPath))
						if (record[2] == name)
							state.Remove(record);
					state.Add(new string[] { "variable", vmxPath, name, rest.Length > 3 ? rest[3] : String.Empty });
					break;
					
				case "readvariable":
					string wanted = String.Format("{0}/{1}", NeedArgument(rest, 1, "a variable type"), NeedArgument(rest, 2, "a variable name"));
					string value = String.Empty;
					foreach (string[] record in Find("variable", vmxPath))
						if (record[2] == wanted)
							value = record[3];
					Console.WriteLine(value);
					break;
					
				case "listprocessesinguest":
					// Always reports no processes, unlike vmrun, which lists the processes running
					// in the guest.
					Console.WriteLine("Process list: 0");
					break;
					
				case "listdirectoryinguest":
					Console.WriteLine("Directory list: 0");
					break;
			}
		}
		
		
		private static string GetPower(string vmxPath)
		{
			ArrayList records = Find("power", vmxPath);
			return records.Count > 0 ? ((string[])records[0])[2] : null;
		}
		
		
		//A null power state is powered off, which is kept as no record
		private static void SetPower(string vmxPath, string power)
		{
			foreach (string[] record in Find("power", vmxPath))
				state.Remove(record);
			if (power != null)
				state.Add(new string[] { "power", vmxPath, power });
		}
		
		
		private static void NeedPower(string vmxPath, string power, string wanted, string alsoWanted)
		{
			if (power != wanted && power != alsoWanted)
				throw new VmrunException(String.Format("The virtual machine is not {0}: {1}", wanted == "paused" ? "paused" : "running", vmxPath));
		}
		
		
		private static string NeedArgument(string[] rest, int index, string what)
		{
			if (rest.Length <= index)
				throw new VmrunException(String.Format("The command needs {0}", what));
			return rest[index];
		}
		
		
		private static string[] FindSnapshot(string vmxPath, string name)
		{
			foreach (string[] record in Find("snapshot", vmxPath))
				if (record[2] == name)
					return record;
			return null;
		}
		
		
		private static string[] NeedSnapshot(string vmxPath, string name)
		{
			string[] record = FindSnapshot(vmxPath, name);
			if (record == null)
				throw new VmrunException(String.Format("There is no snapshot named {0}", name));
			return record;
		}
		
		
		//The records of a kind, for one vmx path or (null) for all
		private static ArrayList Find(string kind, string vmxPath)
		{
			ArrayList found = new ArrayList();
			foreach (string[] record in state)
				if (record[0] == kind && (vmxPath == null || record[1] == vmxPath))
					found.Add(record);
			return found;
		}
		
		
		private static void LoadState()
		{
			if (File.Exists(statePath))
				foreach (string line in File.ReadAllLines(statePath))
					if (line.Length > 0)
						state.Add(line.Split('\t'));
		}
		
		
		private static void SaveState()
		{
			ArrayList lines = new ArrayList();
			foreach (string[] record in state)
				lines.Add(String.Join("\t", record));
			File.WriteAllLines(statePath, (string[])lines.ToArray(typeof(string)));
		}
		
		
		private class VmrunException : Exception
		{
			public VmrunException(string message) : base(message)
			{
			}
		}
	} //end class
} //end namespace
