/*
 * Reads three bundled XML resources the first time Loader is accessed and keeps the results on one
 * shared instance: body sprite regions, equipment sprite regions and colour presets. The
 * constructor runs the three readers in that order. Each reader builds its result locally and
 * assigns its field only after the whole file has been read. If a read throws, the constructor
 * throws too, so _loader stays null and the next access to Loader tries again. Each region keeps
 * its atlas entries first and its single-sprite entries after them, and is stored both by region
 * key and in file order.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using WorkerSprite;
using System.Xml;
using System.Globalization;


public class WorkerSpriteDataLoader
{
    /// <summary>
    /// Null until Loader is first read; after that it always holds the same instance.
    /// </summary>
    private static WorkerSpriteDataLoader _loader;
    
    //데이터가 로드 완료되면 데이터 정보를 담고있는 컨트롤러 객체가
    //각각의 로우 데이터를 담는다.

    public WorkerBasicSpriteController basic;
    public WorkerEquipmentSpriteController equip;
    /// <summary>
    /// Starts empty and is replaced as a whole by LoadColorPreset, in file order.
    /// </summary>
    public List<WorkerSpine.WorkerColorPreset> colorLoaded = new List<WorkerSpine.WorkerColorPreset>();

    //아무때나 참조하기 위한 객체,
    //참조하는 시점에 데이터가 생성된다
    public static WorkerSpriteDataLoader Loader
    {
        get
        {
            // The first read builds the instance, which runs all three XML loads and every sprite
            // load at once, so the first caller bears the whole loading cost.
            if (_loader == null)
            {
                _loader = new WorkerSpriteDataLoader();
            }

            return _loader;
        }
    }

    /// <summary>
    /// Private so the only way to get an instance is through Loader.
    /// </summary>
    private WorkerSpriteDataLoader()
    {
        LoadBasicData();
        LoadEquipmentData();
        LoadColorPreset();
    }

    /// <summary>
    /// Calling this through Loader is enough to force the data to load if it has not loaded yet.
    /// </summary>
    public void LoadnPrint()
    {
        Debug.Log("Loaded");
    }

    //https://stackoverflow.com/questions/2674962/xmldocument-vs-xmltree
    //xmldocument 클래스를 이용하여 xml 파일을 읽어온다.
    //xmlnode 를 이용하여 속성을 읽는다
    private void LoadColorPreset()
    {
        TextAsset xmlFile = Resources.Load<TextAsset>("xml/worker/WorkerColorPreset");

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlFile.text);

        var readList = new List<WorkerSpine.WorkerColorPreset>();

        // Each root/color element holds the hex colour as its text, with name and id attributes.
        var nodeList = xmlDoc.SelectNodes("root/color");
        foreach (XmlNode node in nodeList)
        {
            var colorData = node.InnerText;
            var name = node.Attributes.GetNamedItem("name").InnerText;
            // The id is parsed as a float and truncated toward zero, so "3.0" gives 3 and "3.7"
            // also gives 3.
            var id = (int)float.Parse(node.Attributes.GetNamedItem("id").InnerText, CultureInfo.InvariantCulture);

            var wc = new WorkerSpine.WorkerColorPreset();

            // Turns six hex digits into an opaque RGBA string: "FF8800" becomes "#FF8800FF".
            colorData = "#" + colorData + "FF";

            // When parsing fails, the error is logged and the preset is still added with its name
            // and id.
            if (!ColorUtility.TryParseHtmlString(colorData, out wc.color))
            {
                Debug.LogError("Failed To Read " + colorData);
            }

            wc.name = name;
            wc.id = id;

            readList.Add(wc);
        }

        // Assigned only after the loop, so an exception partway through leaves the earlier list in
        // place.
        colorLoaded = readList;
    }

    private void LoadBasicData()
    {
        TextAsset xmlFile = Resources.Load<TextAsset>("xml/Worker/WorkerBasicSpriteData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlFile.text);

        // Collects every region twice: in lib, keyed by region, and in list, in file order.
        WorkerBasicSpriteController spriteController = new WorkerBasicSpriteController();

        var nodeList = xmlDoc.SelectNodes("root/region");
        foreach (XmlNode node in nodeList)
        {
            WorkerBasicSprite basicSprite = new WorkerBasicSprite();
            
            string subRegionName = node.Attributes.GetNamedItem("name").InnerText;
            
            //subRegionName 현재 : Head_Body_Down_Front_Cloth (예시)
            BasicSpriteRegion subRegion = WorkerSpriteData.GetBasicSpriteRegion(subRegionName);
            //subRegion 현재 : Head_Body_Down_Front_Cloth (예시)

            basicSprite.subRegion = subRegion;

            // SelectNodes returns an empty list when a region has no atlas or sprite block, so
            // either block may be left out.
            var atlasDataAry = node.SelectNodes("atlas/node");
            var spriteDataAry = node.SelectNodes("sprite/node");


            #region 아틀라이징 타입 로드
            foreach (XmlNode n in atlasDataAry)
            {
                //xml에서 <node id ="0">.....</node> 부분
                //에서 id 어트리뷰트를 찾음
                int id = int.Parse(n.Attributes.GetNamedItem("id").InnerText);

                // Blank or whitespace-only entries are skipped. Ids come from the attribute, not
                // from position, so a skipped entry does not shift the ids of the others.
                string src = n.InnerText.Trim();
                if (src == string.Empty)
                {
                    continue;
                }

                AtlasLoadData atlasData = new AtlasLoadData()
                {
                    type = SpriteResourceType.ATLAS,
                    src = src,
                    id = id
                };

                // The custom attribute is optional. Only text that Boolean.TryParse accepts, such
                // as "true" or "False", sets isCredit; any other text, or no attribute at all,
                // leaves the default.
                var customAtt = n.Attributes.GetNamedItem("custom");

                if (customAtt != null)
                {
                    bool isCredit = false;
                    
                    //custom타입이 bool 형으로 변환 가능하면 isCredit 가 리턴됨(bool Type)
                    if (Boolean.TryParse(customAtt.InnerText.Trim(), out isCredit))
                    {
                        atlasData.isCredit = isCredit;
                    }
                }

                // The resource loads during parsing, so every sprite is in memory before Loader
                // returns.
                atlasData.LoadSprite();
                // Atlas entries go in before sprite entries, so loadedData always lists the
                // region's atlas entries first.
                basicSprite.loadedData.Add(atlasData);
            }

            #endregion [아틀라이징 타입 로드]


            //앞의 for문과 동일

            #region 스프라이팅 타입 로드
            foreach (XmlNode n in spriteDataAry)
            {
                // Parsed the same way as the atlas entries, but sprite entries never read the
                // custom attribute.
                int id = int.Parse(n.Attributes.GetNamedItem("id").InnerText);

                string src = n.InnerText.Trim();
                if (src == string.Empty)
                {
                    continue;
                }

                //Head_Body_Down_Front_Cloth
                SpriteLoadData spriteData = new SpriteLoadData()
                {
                    type = SpriteResourceType.SPRITE,
                    src = src,
                    id = id
                };

                spriteData.LoadSprite();
                basicSprite.loadedData.Add(spriteData);
            }

            #endregion [[스프라이팅 타입 로드]]

            spriteController.lib.Add(basicSprite.subRegion, basicSprite);
            spriteController.list.Add(basicSprite);
        }

        basic = spriteController;
    }

    /// <summary>
    /// Same layout and rules as LoadBasicData, with two differences: the region name is resolved
    /// through GetEquipmentSpriteRegion, and atlas entries never read the custom attribute.
    /// </summary>
    private void LoadEquipmentData()
    {
        TextAsset xmlFile = Resources.Load<TextAsset>("xml/Worker/WorkerEquipmentSpriteData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlFile.text);

        WorkerEquipmentSpriteController spriteController = new WorkerEquipmentSpriteController();

        var nodeList = xmlDoc.SelectNodes("root/region");
        foreach (XmlNode node in nodeList)
        {
            WorkerEquipmentSprite equipment = new WorkerEquipmentSprite();
            string subRegionName = node.Attributes.GetNamedItem("name").InnerText;
            EquipmentSpriteRegion subRegion = WorkerSpriteData.GetEquipmentSpriteRegion(subRegionName);

            equipment.subRegion = subRegion;

            var atlasDataAry = node.SelectNodes("atlas/node");
            var spriteDataAry = node.SelectNodes("sprite/node");

            #region 아틀라이징 타입 로드
            foreach (XmlNode n in atlasDataAry)
            {
                int id = int.Parse(n.Attributes.GetNamedItem("id").InnerText);

                string src = n.InnerText.Trim();
                if (src == string.Empty)
                {
                    continue;
                }

                AtlasLoadData atlasData = new AtlasLoadData()
                {
                    type = SpriteResourceType.ATLAS,
                    src = src,
                    id = id
                };

                atlasData.LoadSprite();
                equipment.loadedData.Add(atlasData);
            }

            #endregion

            #region 스프라이팅 타입 로드
            foreach (XmlNode n in spriteDataAry)
            {
                int id = int.Parse(n.Attributes.GetNamedItem("id").InnerText);

                string src = n.InnerText.Trim();
                if (src == string.Empty)
                {
                    continue;
                }

                SpriteLoadData spriteData = new SpriteLoadData()
                {
                    type = SpriteResourceType.SPRITE,
                    src = src,
                    id = id
                };

                spriteData.LoadSprite();
                equipment.loadedData.Add(spriteData);
            }

            #endregion

            // Like the body regions, each equipment region is stored both by key and in file
            // order.
            spriteController.lib.Add(equipment.subRegion, equipment);
            spriteController.list.Add(equipment);
        }

        equip = spriteController;
    }
}
