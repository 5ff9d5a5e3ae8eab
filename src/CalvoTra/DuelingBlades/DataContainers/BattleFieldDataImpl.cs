/*
 * Builds the battlefield lookup from one XML file. parseXml visits every battle_field child of the
 * root, reads its id and three text attributes, passes its boundary element to ParseBoundary, and
 * stores a BattleFieldTemplate under the id. ParseBoundary picks a polygon or a circle by the type
 * attribute, and both shapes read their coordinates through ParsePoint.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.UnityCommons.XML;
using UnityEngine;

namespace CalvoTra.DuelingBlades.DataContainers
{
	/// <summary>
	/// Reads battlefield templates, including their boundary shape, keyed by id.
	/// </summary>
	public class BattleFieldDataImpl : XMLDataImpl, BattleFieldData
	{
		private static readonly string BATTLE_FIELD_DATA_XML_FILE = "StaticData/battle_fields";

		private static readonly string BATTLE_FIELD_NODE_NAME = "battle_field";
		private static readonly string ID_ATTRIBUTE_NAME = "id";
		private static readonly string SCENE_NAME_ATTRIBUTE_NAME = "scene_name";
		private static readonly string SCENE_ICON_ATTRIBUTE_NAME = "icon";
		private static readonly string DISPLAY_NAME_ATTRIBUTE_NAME = "display_name";
		private const string BOUNDARY_NODE_NAME = "boundary";
		private const string TYPE_ATTRIBUTE_NAME = "type";
		private const string POINT_NODE_NAME = "point";
		private const string POINT_X_ATTRIBUTE_NAME = "x";
		private const string POINT_Y_ATTRIBUTE_NAME = "y";
		private const string CENTER_NODE_NAME = "center";
		private const string RADIUS_ATTRIBUTE_NAME = "radius";
		
		/// <summary>
		/// Filled by parseXml and handed out as this same instance by BattleFieldTemplates, so it
		/// stays empty until parsing has run.
		/// </summary>
		private Dictionary<int, BattleFieldTemplate> battleFieldTemplates = new Dictionary<int, BattleFieldTemplate>();

		public Dictionary<int, BattleFieldTemplate> BattleFieldTemplates
		{
			get { return battleFieldTemplates; }
		}

		public BattleFieldDataImpl(XMLParser xmlParser) : base(xmlParser)
		{
		}

		protected override string GetXmlFilePath()
		{
			return BATTLE_FIELD_DATA_XML_FILE;
		}

		protected override void parseXml(XMLElement rootElement)
		{
			foreach (XMLNode child in rootElement.GetChildren(BATTLE_FIELD_NODE_NAME))
			{
				int id = child.AttributesMap[ID_ATTRIBUTE_NAME].IntValue();
				String sceneName = child.AttributesMap[SCENE_NAME_ATTRIBUTE_NAME].value;
				String sceneIcon = child.AttributesMap[SCENE_ICON_ATTRIBUTE_NAME].value;
				String displayedName = child.AttributesMap[DISPLAY_NAME_ATTRIBUTE_NAME].value;
				// Each battle_field needs a boundary child element.
				BattlefieldBoundary boundary = ParseBoundary(((XMLElement) child).GetChild(BOUNDARY_NODE_NAME));
				// A repeated id replaces the earlier entry; the boundary may be null for an
				// unknown type.
				battleFieldTemplates[id] = new BattleFieldTemplate(id, sceneName, sceneIcon, displayedName, boundary);
			}
		}

		private BattlefieldBoundary ParseBoundary(XMLElement boundaryElement)
		{
			// Remains null when the type is not recognised; that case is only logged.
			BattlefieldBoundary boundary = null;
			string boundaryType = boundaryElement.AttributesMap[TYPE_ATTRIBUTE_NAME].value;
			// The type strings are compared exactly, so a different spelling or case such as
			// Polygon_Boundary ends in the logged error branch.
			if (boundaryType == "polygon_boundary")
			{
				var pointList = new List<Vector2>();
				// A polygon with no point children is built from an empty array; nothing here
				// checks for a minimum number of points.
				foreach (XMLNode pointChild in boundaryElement.GetChildren(POINT_NODE_NAME))
				{
					pointList.Add(ParsePoint(pointChild));
				}
				// Points are kept in document order.
				boundary = new PolygonBoundary(pointList.ToArray());
			}
			else if (boundaryType == "circular_boundary")
			{
				// A circle reads its center from a child element and its radius from an attribute.
				Vector2 center = ParsePoint(boundaryElement.GetChild(CENTER_NODE_NAME));
				// The radius is not range-checked, so zero or a negative value reaches
				// CircularBoundary unchanged.
				float radius = boundaryElement.AttributesMap[RADIUS_ATTRIBUTE_NAME].FloatValue();
                boundary = new CircularBoundary(center, radius);
			}
            else
            {
                Debug.LogError(string.Format("Unhandled boundary type for battlefield data: {0}", boundaryType));
            }
			// A null result is still passed into the template by parseXml.
			return boundary;
		}

		/// <summary>
		/// Serves both polygon point children and the circle's center child, since it only needs x
		/// and y attributes; x="1.5" y="-2" gives Vector2(1.5, -2).
		/// </summary>
		private Vector2 ParsePoint(XMLNode pointElement)
		{
			float x = pointElement.AttributesMap[POINT_X_ATTRIBUTE_NAME].FloatValue();
			float y = pointElement.AttributesMap[POINT_Y_ATTRIBUTE_NAME].FloatValue();
			return new Vector2(x, y);
		}
	}
}
