/*
 * Loads an embedded XML description of vmrun once, in the constructor, and answers lookups against
 * it with XPath queries. Host methods find a host element under supported_hosts by its
 * friendly_name or name child and read one child's text, returning null or LocalFlag.Unknown when
 * no host matches. Command methods narrow the commands tree to those whose supported_hosts element
 * lists every given host type, using the predicate from BuildSupportedHostXPath, then read names,
 * hints, parameter definitions and the required-login and required-vmx flags.
 */
using System;
using System.Collections;
using System.Xml;

namespace Welsavio
{
	class vmrunInfoXmlWrapper
	{
		/// <summary>
		/// Parsed once per instance and only read afterwards; every query method works on this
		/// document.
		/// </summary>
		private XmlDocument vmrunInfoXmlDoc;
		
		
		public vmrunInfoXmlWrapper()
		{
			vmrunInfoXmlDoc = new XmlDocument();
			vmrunInfoXmlDoc.LoadXml(Welsavio.Properties.Resources.vmrunInfo_Xml);
		}


		public ArrayList GetHostFriendlyNames()
		{
			ArrayList returnArray = new ArrayList();
			
			foreach (XmlNode node in vmrunInfoXmlDoc.SelectNodes("vmrun/supported_hosts/host"))
			{
				returnArray.Add(node.SelectSingleNode("friendly_name").InnerText);
			}
			
			return returnArray;
		}
		
		
		public LocalFlag GetLocalFlag(string hostFriendlyName)
		{
			if ( vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]",
			                                          hostFriendlyName)).Count > 0)
			{
				// The match on the local text is exact and case-sensitive, so a value such as
				// "True" falls through to Unknown.
				switch (vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]/local",hostFriendlyName)).InnerText)
				{
					case "true":
						return LocalFlag.True;
					case "false":
						return LocalFlag.False;
					case "optional":
						return LocalFlag.Optional;
					default:
						return LocalFlag.Unknown;
				} //end switch
			} //end if
			
			return LocalFlag.Unknown;
		}
		
		
		
		public string GetDefaultPort(string hostFriendlyName)
		{
			// The "and default_port" predicate makes the count zero both when the host is absent
			// and when it has no default_port child, so either case returns null.
			if ( vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\" and default_port]",
			                                              hostFriendlyName)).Count > 0)
			{
				return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]/default_port",hostFriendlyName)).InnerText;
			}
			
			return null;
		}
		
		
		public string GetConnectArgument(string hostFriendlyName)
		{
			// As in GetDefaultPort, a host lacking a connect_argument child yields null.
			if ( vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\" and connect_argument]",
			                                              hostFriendlyName)).Count > 0)
			{
				return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]/connect_argument",hostFriendlyName)).InnerText;
			}
			
			return null;
		}
		
		
		public string ConvertFriendlyNameToType(string hostFriendlyName)
		{
			if ( vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]", hostFriendlyName)).Count > 0)
			{
				return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/supported_hosts/host[friendly_name=\"{0}\"]/name",hostFriendlyName)).InnerText;
			}
			
			return null;
		}
		
		
		public string ConvertTypeToFriendlyName(string hostType)
		{
			if ( vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/supported_hosts/host[name=\"{0}\"]", hostType)).Count > 0)
			{
				return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/supported_hosts/host[name=\"{0}\"]/friendly_name", hostType)).InnerText;
			}
			
			return null;
		}
		
		
		public ArrayList GetvmrunCommands(string category, ArrayList hostTypes)
		{
			ArrayList returnArray = new ArrayList();

			// Each match is a supported_hosts element; its parent is the command whose name child
			// is collected, giving one entry per qualifying command in document order.
			foreach (XmlNode node in vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/commands/category[@name=\"{0}\"]/command/supported_hosts[{1}]", category, BuildSupportedHostXPath(hostTypes))))
			{
				returnArray.Add(node.ParentNode.SelectSingleNode("name").InnerText);
			}
			
			return returnArray;
		}
		
		
		public ArrayList GetvmrunCommandCategories(ArrayList hostTypes)
		{
			ArrayList returnArray = new ArrayList();

			foreach (XmlNode node in vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/commands/category/command/supported_hosts[{0}]", BuildSupportedHostXPath(hostTypes))))
			{
				// The category is two levels up (supported_hosts, command, category); Contains
				// keeps each category name once, in first-seen order, since several commands share
				// a category.
				if ( !returnArray.Contains(node.ParentNode.ParentNode.Attributes.GetNamedItem("name").Value) )
				{
					returnArray.Add(node.ParentNode.ParentNode.Attributes.GetNamedItem("name").Value);
				}
			}
			
			return returnArray;
		}


		/// <summary>
		/// Joins one host="..." test per type with "and", then cuts the trailing five-character "
		/// and ". For ["a", "b"] it builds host="a" and host="b" and , trimmed to host="a" and
		/// host="b". Inside supported_hosts[...] each test holds if any host child equals that
		/// value, so a command qualifies only when it lists all the given types. At least one type
		/// is needed, since XPath starts as null.
		/// </summary>
		private string BuildSupportedHostXPath(ArrayList hostTypes)
		{
			string XPath = null;
			
			foreach (string hostType in hostTypes)
			{
				XPath += string.Format("host=\"{0}\" and ", hostType);
			}
			
			return XPath.Substring(0, XPath.Length-5);
		}
		
		
		public string GetCommandHint(string command)
		{
			return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/commands/category/command[name=\"{0}\"]/hint", command)).InnerText;
		}
		
		
		public string GetParameterHint(string command, string parameter)
		{
			return vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/commands/category/command[name=\"{0}\"]/parameters/parameter[name=\"{1}\"]/hint", command, parameter)).InnerText;
		}
		
		
		public bool CommandHasParameters(string command)
		{
			return vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/commands/category/command[name=\"{0}\"]/parameters/parameter", command)).Count > 0;
		}
		
		
		
		public CommandParameter[] GetCommandParameters(string command)
		{
			ArrayList parameters = new ArrayList();
			
			// Guards the loop; with no parameter elements an empty array is returned.
			if ( CommandHasParameters(command) )
			{
				foreach (XmlNode parameterNode in vmrunInfoXmlDoc.SelectNodes(string.Format("vmrun/commands/category/command[name=\"{0}\"]/parameters/parameter", command)))
				{
					//Create and populate a structure with the parameter properties
					CommandParameter parameter = new CommandParameter();
					parameter.name = parameterNode.SelectSingleNode("name").InnerText;
					parameter.hint = parameterNode.SelectSingleNode("hint").InnerText;
					
					// A type attribute other than text, boolean or list leaves type at its
					// default, text, and items stays null for every non-list type.
					switch (parameterNode.Attributes.GetNamedItem("type").Value.ToLower())
					{
						case "text":
							parameter.type = CommandParameterType.text;
							break; //end case text
							
							
						case "boolean":
							parameter.type = CommandParameterType.boolean;
							break; //end case boolean

							
						case "list":
							parameter.type = CommandParameterType.list;
							ArrayList tempArray = new ArrayList();
							foreach (XmlNode itemNode in parameterNode.SelectNodes("items/item"))
							{
								tempArray.Add(itemNode.InnerText);
							}
							parameter.items = tempArray;
							break; //end case list
					} //end switch
					
					parameters.Add(parameter);
				}
			} //end if command has parameters
			
			//Return the parameters structure as an array
			return (CommandParameter[])parameters.ToArray(typeof(CommandParameter));
		}
		
		
		public bool CommandRequiresVMXPath(string command)
		{
			// Convert.ToBoolean accepts "true" or "false" in any letter case; other text throws
			// FormatException.
			return Convert.ToBoolean(vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/commands/category/command[name=\"{0}\"]/parameters", command)).Attributes.GetNamedItem("vmx_required").Value);
		}


		public bool CommandRequiresGuestLogin(string command)
		{
			return Convert.ToBoolean(vmrunInfoXmlDoc.SelectSingleNode(string.Format("vmrun/commands/category/command[name=\"{0}\"]/parameters", command)).Attributes.GetNamedItem("guest_login_required").Value);
		}
		
		
		public ArrayList GetSuggestedOSs()
		{
			ArrayList returnArray = new ArrayList();
			
			foreach (XmlNode node in vmrunInfoXmlDoc.SelectNodes("vmrun/suggested_operating_systems/os"))
			{
				returnArray.Add(node.InnerText);
			}
			
			return returnArray;
		}
		
		
		/// <summary>
		/// One parameter definition as read by GetCommandParameters; items is filled only for list
		/// parameters.
		/// </summary>
		public struct CommandParameter
		{
			public string name;
			public CommandParameterType type;
			public ArrayList items;
			public string hint;
		}
		
		
		public enum CommandParameterType
		{
			text,
			boolean,
			list
		}
		
		
		/// <summary>
		/// Unknown stands for both a host not found and a local value outside true, false and
		/// optional.
		/// </summary>
		public enum LocalFlag
		{
			True,
			False,
			Optional,
			Unknown
		}
		
	} //end class
} //end namespace
