using System;
using System.IO;
using System.Collections;
using System.Xml;

namespace Welsavio
{
	/// <summary>
	/// Reads and writes vmrunGUI.xml, which holds the vmrun path, the Hosts with their Guests, and
	/// the Credentials. A Guest is kept under its Host and keyed by its vmx path there.
	/// </summary>
	class vmrunGUIXmlWrapper
	{
		//The key that StringEncryption uses for the stored passwords (eight characters)
		private const string passwordKey = "vmrunGUI";
		
		private XmlDocument vmrunGUIXmlDoc;
		private string _path;
		
		
		public vmrunGUIXmlWrapper(string path)
		{
			_path = path;
			vmrunGUIXmlDoc = new XmlDocument();
			
			//A file that does not exist yet reads as empty
			if (File.Exists(path))
			{
				vmrunGUIXmlDoc.Load(path);
			}
			else
			{
				vmrunGUIXmlDoc.LoadXml("<vmrunGUI><vmrun_path /><hosts /><credentials /></vmrunGUI>");
			}
		}
		
		
		public void SaveXml()
		{
			vmrunGUIXmlDoc.Save(_path);
		}
		
		
		public string GetvmrunPath()
		{
			return vmrunGUIXmlDoc.SelectSingleNode("vmrunGUI/vmrun_path").InnerText;
		}
		
		
		public void SetvmrunPath(string path)
		{
			vmrunGUIXmlDoc.SelectSingleNode("vmrunGUI/vmrun_path").InnerText = path;
		}
		
		
		public ArrayList GetHostNames()
		{
			return GetInnerTexts("vmrunGUI/hosts/host/name");
		}
		
		
		public string GetHostType(string host)
		{
			return GetHostChildNodeInnerText(host, "type");
		}
		
		
		public string GetHostChildNodeInnerText(string host, string child)
		{
			return GetInnerText(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/{1}", host, child));
		}
		
		
		/// <summary>
		/// Adds a Host when hostName is null, otherwise changes the Host stored under hostName in
		/// place, so its Guests stay with it even when it is renamed.
		/// </summary>
		public void SetHost(string hostName, string name, string type, string address, string port, string arguments, string credentials)
		{
			XmlNode hostNode = null;
			
			if (hostName != null)
			{
				hostNode = vmrunGUIXmlDoc.SelectSingleNode(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]", hostName));
			}
			
			if (hostNode == null)
			{
				hostNode = vmrunGUIXmlDoc.SelectSingleNode("vmrunGUI/hosts").AppendChild(vmrunGUIXmlDoc.CreateElement("host"));
				hostNode.InnerXml = "<name /><type /><address /><port /><arguments /><credentials /><guests />";
			}
			
			hostNode.SelectSingleNode("name").InnerText = name;
			hostNode.SelectSingleNode("type").InnerText = type;
			hostNode.SelectSingleNode("address").InnerText = address;
			hostNode.SelectSingleNode("port").InnerText = port;
			hostNode.SelectSingleNode("arguments").InnerText = arguments;
			hostNode.SelectSingleNode("credentials").InnerText = credentials;
		}
		
		
		public void RemoveHost(string host)
		{
			RemoveNodes(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]", host));
		}
		
		
		public ArrayList GetGuestsFromHost(string host)
		{
			return GetInnerTexts(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/guests/guest/vmx_path", host));
		}
		
		
		public string GetGuestChildNodeInnerText(string vmxPath, string host, string child)
		{
			return GetInnerText(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/guests/guest[vmx_path=\"{1}\"]/{2}", host, vmxPath, child));
		}
		
		
		public bool GuestExists(string vmxPath, string host)
		{
			return (vmrunGUIXmlDoc.SelectNodes(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/guests/guest[vmx_path=\"{1}\"]", host, vmxPath)).Count > 0);
		}
		
		
		public void AddGuest(string name, string host, string vmxPath, string description, string credentials)
		{
			XmlNode guestNode = vmrunGUIXmlDoc.SelectSingleNode(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/guests", host)).AppendChild(vmrunGUIXmlDoc.CreateElement("guest"));
			guestNode.InnerXml = "<name /><vmx_path /><description /><credentials />";
			
			guestNode.SelectSingleNode("name").InnerText = name;
			guestNode.SelectSingleNode("vmx_path").InnerText = vmxPath;
			guestNode.SelectSingleNode("description").InnerText = description;
			guestNode.SelectSingleNode("credentials").InnerText = credentials;
		}
		
		
		public void RemoveGuest(string vmxPath, string host)
		{
			RemoveNodes(string.Format("vmrunGUI/hosts/host[name=\"{0}\"]/guests/guest[vmx_path=\"{1}\"]", host, vmxPath));
		}
		
		
		public ArrayList GetCredentialsNames()
		{
			return GetInnerTexts("vmrunGUI/credentials/credential/name");
		}
		
		
		/// <summary>
		/// An empty or unknown name gives a null username and password.
		/// </summary>
		public void GetCredentials(string name, out string username, out string password)
		{
			username = null;
			password = null;
			
			XmlNode node = vmrunGUIXmlDoc.SelectSingleNode(string.Format("vmrunGUI/credentials/credential[name=\"{0}\"]", name));
			
			if (node != null)
			{
				username = node.SelectSingleNode("username").InnerText;
				password = new StringEncryption().Decrypt(node.SelectSingleNode("password").InnerText, passwordKey);
			}
		}
		
		
		/// <summary>
		/// Adds Credentials when credentialsName is null, otherwise changes those stored under
		/// credentialsName; a new name is carried to the Hosts and Guests that use them.
		/// </summary>
		public void SetCredentials(string credentialsName, string name, string username, string password)
		{
			XmlNode credentialNode = null;
			
			if (credentialsName != null)
			{
				credentialNode = vmrunGUIXmlDoc.SelectSingleNode(string.Format("vmrunGUI/credentials/credential[name=\"{0}\"]", credentialsName));
				
				//Rename the Credentials wherever a Host or Guest uses them
				foreach (XmlNode node in vmrunGUIXmlDoc.SelectNodes(string.Format("vmrunGUI/hosts/host[credentials=\"{0}\"]/credentials | vmrunGUI/hosts/host/guests/guest[credentials=\"{0}\"]/credentials", credentialsName)))
				{
					node.InnerText = name;
				}
			}
			
			if (credentialNode == null)
			{
				credentialNode = vmrunGUIXmlDoc.SelectSingleNode("vmrunGUI/credentials").AppendChild(vmrunGUIXmlDoc.CreateElement("credential"));
				credentialNode.InnerXml = "<name /><username /><password />";
			}
			
			credentialNode.SelectSingleNode("name").InnerText = name;
			credentialNode.SelectSingleNode("username").InnerText = username;
			credentialNode.SelectSingleNode("password").InnerText = new StringEncryption().Encrypt(password, passwordKey);
		}
		
		
		public bool CredentialsInUse(string name)
		{
			return (GetHostsByCredentials(name).Count > 0 || GetGuestsByCredentials(name).Length > 0);
		}
		
		
		public void RemoveCredentials(string name)
		{
			RemoveNodes(string.Format("vmrunGUI/credentials/credential[name=\"{0}\"]", name));
		}
		
		
		public ArrayList GetHostsByCredentials(string name)
		{
			return GetInnerTexts(string.Format("vmrunGUI/hosts/host[credentials=\"{0}\"]/name", name));
		}
		
		
		public VMwareGuest[] GetGuestsByCredentials(string name)
		{
			ArrayList guests = new ArrayList();
			
			foreach (XmlNode node in vmrunGUIXmlDoc.SelectNodes(string.Format("vmrunGUI/hosts/host/guests/guest[credentials=\"{0}\"]", name)))
			{
				VMwareGuest guest = new VMwareGuest();
				guest.host = node.ParentNode.ParentNode.SelectSingleNode("name").InnerText;
				guest.vmxPath = node.SelectSingleNode("vmx_path").InnerText;
				guests.Add(guest);
			}
			
			return (VMwareGuest[])guests.ToArray(typeof(VMwareGuest));
		}
		
		
		//The inner text of the node that the XPath selects, null when there is none
		private string GetInnerText(string xpath)
		{
			XmlNode node = vmrunGUIXmlDoc.SelectSingleNode(xpath);
			
			if (node != null)
			{
				return node.InnerText;
			}
			
			return null;
		}
		
		
		//The inner texts of the nodes that the XPath selects, in document order
		private ArrayList GetInnerTexts(string xpath)
		{
			ArrayList returnArray = new ArrayList();
			
			foreach (XmlNode node in vmrunGUIXmlDoc.SelectNodes(xpath))
			{
				returnArray.Add(node.InnerText);
			}
			
			return returnArray;
		}
		
		
		private void RemoveNodes(string xpath)
		{
			foreach (XmlNode node in vmrunGUIXmlDoc.SelectNodes(xpath))
			{
				node.ParentNode.RemoveChild(node);
			}
		}
		
		
		public struct VMwareGuest
		{
			public string host;
			public string vmxPath;
			public GuestStatus status;
		}
		
		
		public enum GuestStatus
		{
			PoweredOn,
			PoweredOff,
			Suspended,
			Unknown
		}
		
	} //end class
} //end namespace
