/*
 * Reads the XML text asset xml/RabbitTeamSetting and turns each rabbitSquad element under root
 * into a RabbitSquadData, filling its teams, shutdown node names and teleport routes from child
 * elements in document order. Each finished squad goes into two maps, one keyed by id and one by
 * sefira. Both maps reach RabbitSquadDataList.instance.Init only after every squad has parsed, so
 * an exception anywhere means Init is not called by this load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RabbitDataLoader
{
	public void Load()
	{
		// If the asset cannot be found, Resources.Load returns null and reading its text throws.
		TextAsset textAsset = Resources.Load<TextAsset>("xml/RabbitTeamSetting");
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.text);
		Dictionary<int, RabbitSquadData> dictionary = new Dictionary<int, RabbitSquadData>();
		// Indexes the same squad objects, so a squad placed in both maps is one shared instance.
		Dictionary<SefiraEnum, RabbitSquadData> dictionary2 = new Dictionary<SefiraEnum, RabbitSquadData>();
		XmlNode xmlNode = xmlDocument.SelectSingleNode("root");
		IEnumerator enumerator = xmlNode.SelectNodes("rabbitSquad").GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				XmlNode xmlNode2 = (XmlNode)enumerator.Current;
				RabbitSquadData rabbitSquadData = new RabbitSquadData();
				// A missing id attribute makes GetNamedItem return null and throws here;
				// non-numeric text makes int.Parse throw FormatException.
				rabbitSquadData.id = int.Parse(xmlNode2.Attributes.GetNamedItem("id").InnerText);
				string innerText = xmlNode2.Attributes.GetNamedItem("sefira").InnerText;
				rabbitSquadData.sefira = SefiraName.GetSefiraEnum(innerText);
				IEnumerator enumerator2 = xmlNode2.SelectNodes("rabbitTeam").GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						XmlNode xmlNode3 = (XmlNode)enumerator2.Current;
						RabbitTeamData rabbitTeamData = new RabbitTeamData();
						rabbitTeamData.summonNode = xmlNode3.SelectSingleNode("summonNode").InnerText;
						rabbitTeamData.group = xmlNode3.SelectSingleNode("rabbitTeamGroup").InnerText;
						rabbitSquadData.teams.Add(rabbitTeamData);
					}
				}
				finally
				{
					// The finally blocks dispose each enumerator if it is disposable, even when
					// parsing inside the loop throws.
					IDisposable disposable;
					if ((disposable = (enumerator2 as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				IEnumerator enumerator3 = xmlNode2.SelectNodes("shutdownElevator").GetEnumerator();
				try
				{
					while (enumerator3.MoveNext())
					{
						XmlNode xmlNode4 = (XmlNode)enumerator3.Current;
						rabbitSquadData.shutdownNodes.Add(xmlNode4.InnerText);
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator3 as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				IEnumerator enumerator4 = xmlNode2.SelectNodes("teleport").GetEnumerator();
				try
				{
					while (enumerator4.MoveNext())
					{
						XmlNode xmlNode5 = (XmlNode)enumerator4.Current;
						RabbitTeleportData rabbitTeleportData = new RabbitTeleportData();
						IEnumerator enumerator5 = xmlNode5.SelectNodes("node").GetEnumerator();
						try
						{
							while (enumerator5.MoveNext())
							{
								XmlNode xmlNode6 = (XmlNode)enumerator5.Current;
								RabbitTeleportData.TNode tnode = new RabbitTeleportData.TNode();
								// The dir attribute is optional; when it is absent or its value is
								// not right, left or elevator, tnode.dir keeps whatever value the
								// new TNode starts with.
								XmlNode namedItem = xmlNode6.Attributes.GetNamedItem("dir");
								if (namedItem != null)
								{
									string innerText2 = namedItem.InnerText;
									if (innerText2 != null)
									{
										// The comparisons are case-sensitive, so "Right" matches
										// none of the three branches.
										if (!(innerText2 == "right"))
										{
											if (!(innerText2 == "left"))
											{
												if (innerText2 == "elevator")
												{
													tnode.dir = UnitDirection.ELEVATOR;
												}
											}
											else
											{
												tnode.dir = UnitDirection.LEFT;
											}
										}
										else
										{
											tnode.dir = UnitDirection.RIGHT;
										}
									}
								}
								// The node name is the element's text, read whether or not a dir
								// was set.
								tnode.node = xmlNode6.InnerText;
								rabbitTeleportData.nodes.Add(tnode);
							}
						}
						finally
						{
							IDisposable disposable;
							if ((disposable = (enumerator5 as IDisposable)) != null)
							{
								disposable.Dispose();
							}
						}
						// Destinations are kept as plain strings in document order, separate from
						// the node list above.
						IEnumerator enumerator6 = xmlNode5.SelectNodes("to").GetEnumerator();
						try
						{
							while (enumerator6.MoveNext())
							{
								XmlNode xmlNode7 = (XmlNode)enumerator6.Current;
								rabbitTeleportData.to.Add(xmlNode7.InnerText);
							}
						}
						finally
						{
							IDisposable disposable;
							if ((disposable = (enumerator6 as IDisposable)) != null)
							{
								disposable.Dispose();
							}
						}
						rabbitSquadData.teleports.Add(rabbitTeleportData);
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator4 as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				// Dictionary.Add throws ArgumentException on a repeated id, which ends the whole
				// load.
				dictionary.Add(rabbitSquadData.id, rabbitSquadData);
				// The first squad in the file wins for each sefira: with ids 1 and 2 sharing one
				// sefira, only squad 1 is stored under it, though both stay in the id map.
				if (!dictionary2.ContainsKey(rabbitSquadData.sefira))
				{
					dictionary2.Add(rabbitSquadData.sefira, rabbitSquadData);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		RabbitSquadDataList.instance.Init(dictionary, dictionary2);
	}
}
