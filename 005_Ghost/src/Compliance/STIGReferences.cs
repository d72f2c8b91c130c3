/*
 * Loads XCCDF 1.1 benchmark files from a folder into an in-memory tree of STIG, STIGRule and
 * STIGReference objects and answers lookups over it. The STIGReferences constructor picks the
 * matching XML files, parses each one and turns every top-level Group element into a STIG, which
 * builds a STIGRule from each Rule child. Descriptions pass through FormatEscapedXML, which
 * flattens embedded tag pairs into "name: text" lines. The list is filled once at construction,
 * and the lookup and search methods only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using CommonLib.Extensions;

namespace Ghost.Compliance
{
	public class STIG
	{
		public string ID { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public List<STIGRule> Rules { get; set; }

		/// <summary>
		/// Title and description are required here: if either element is missing, Element returns
		/// null and reading Value throws NullReferenceException.
		/// </summary>
		public STIG(XElement Stig)
		{
			ID = Stig.Attribute("id").Value;
			Title = Stig.Element("{http://checklists.nist.gov/xccdf/1.1}title").Value;
			Description = FormatEscapedXML(Stig.Element("{http://checklists.nist.gov/xccdf/1.1}description").Value);
			Rules = new List<STIGRule>();

			foreach (XElement stigRule in Stig.Elements("{http://checklists.nist.gov/xccdf/1.1}Rule"))
			{
				Rules.Add(new STIGRule(stigRule));
			}
		}

		/// <summary>
		/// Each innermost pair such as "&lt;Tag&gt;abc&lt;/Tag&gt;" becomes "Tag: abc\n". Tags
		/// holding other tags do not match, because the text part excludes '&lt;'. The closing tag
		/// name is not compared with the opening one. Replace swaps every occurrence of the matched
		/// text.
		/// </summary>
		public static string FormatEscapedXML(string value)
		{
			foreach (Match m in Regex.Matches(value, @"<(\w+)>([^<]*)(</\w+>)"))
			{
				value = value.Replace(m.Value, string.Format("{0}: {1}\n", m.Groups[1].Value, m.Groups[2].Value));
			}

			return value;
		}
	}

	public class STIGRule
	{
		/// <summary>
		/// Every element and attribute read before the reference block is required. A missing one
		/// throws, and the catch rethrows it with the rule ID.
		/// </summary>
		public STIGRule(XElement Stigrule)
		{
			try
			{
				ID = Stigrule.Attribute("id").Value;
				Severity = Stigrule.Attribute("severity").Value;
				Title = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}title").Value;
				Description = STIG.FormatEscapedXML(Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}description").Value);
				Version = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}version").Value;
				FixText = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}fixtext").Value;
				FixReferenceID = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}fixtext").Attribute("fixref").Value;
				CheckSystem = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}check").Attribute("system").Value;
				CheckContent = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}check").Element("{http://checklists.nist.gov/xccdf/1.1}check-content").Value;

				XElement refitem = Stigrule.Element("{http://checklists.nist.gov/xccdf/1.1}reference");
				// The reference is optional and is built only when it has a title child. Once it
				// is built, the identifier, publisher, type and subject children must also exist.
				if (refitem != null && refitem.Element("{http://purl.org/dc/elements/1.1/}title") != null)
				{
					Reference = new STIGReference();
					Reference.Title = refitem.Element("{http://purl.org/dc/elements/1.1/}title").Value;
					Reference.Identifier = refitem.Element("{http://purl.org/dc/elements/1.1/}identifier").Value;
					Reference.Publisher = refitem.Element("{http://purl.org/dc/elements/1.1/}publisher").Value;
					Reference.Type = refitem.Element("{http://purl.org/dc/elements/1.1/}type").Value;
					Reference.Subject = refitem.Element("{http://purl.org/dc/elements/1.1/}subject").Value;
				}

			}
			catch (Exception e)
			{
				// ID holds whatever was assigned before the failure, which is null if the id
				// attribute itself was missing. Only the inner message is kept, not the inner
				// exception.
				throw new Exception(string.Format("Inalid STIG XML Rule {0}: {1}", ID, e.Message));
			}
		}

		public string ID { get; set; }
		public string Severity { get; set; }
		public string Version { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public STIGReference Reference { get; set; }
		public string FixText { get; set; }
		public string FixReferenceID { get; set; }
		public string CheckSystem { get; set; }
		public string CheckContent { get; set; }
	}

	public class STIGReference
	{
		public string Title { get; set; }
		public string Publisher { get; set; }
		public string Type { get; set; }
		public string Subject { get; set; }
		public string Identifier { get; set; }
	}

	public class STIGReferences
	{
		string folder;
		List<STIG> stigs;

		public STIGReferences(string referencesLocation)
		{
			folder = referencesLocation;
			stigs = new List<STIG>();

			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(folder);
			// A missing folder leaves the list empty instead of throwing.
			if (di.Exists)
			{
				// Both tests are case-sensitive, so a file named "a-XCCDF.XML" or "xccdf.xml" is
				// skipped.
				foreach (FileInfo file in di.GetFiles().Where(x => x.Extension == ".xml" && x.Name.Contains("XCCDF")))
				{
					// DTDs are parsed, but with a null resolver no external resources are fetched.
					XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
					using (XmlReader reader = XmlReader.Create(file.FullName, settings))
					{
						XElement rootstig = XElement.Load(reader);
						// Only direct children of the root are examined, matched by local name in
						// any namespace.
						foreach (XElement ns in rootstig.Elements())
						{
							if (ns.Name.LocalName == "Group")
							{
								stigs.Add(new STIG(ns));
							}
						}
					}

				}
			}

		}

		public List<STIG> STIGs
		{
			get { return stigs; }

		}

		public  STIG GetStigByRuleVersion(string ruleversion)
		{
			// The version comparison is exact and ordinal. Returns null when no rule matches.
			return stigs.FirstOrDefault(x => x.Rules.Any(z => z.Version == ruleversion));
		}

		public List<STIG> Search(string value)
		{
			// Title and description use a case-insensitive substring test, while the ID must match
			// exactly. Results keep load order.
			return (from s in STIGs
				where (s.Description.Contains(value,StringComparison.OrdinalIgnoreCase) || s.ID == value || s.Title.Contains(value,StringComparison.OrdinalIgnoreCase)) 
				select s).ToList();
		}
	}
}
