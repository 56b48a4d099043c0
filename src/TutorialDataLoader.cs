/*
 * Lazily created singleton that reads the tutorial XML for the current language into one
 * TutorialData. Load must run before a tutorial starts; otherwise lookups find the empty data set
 * and no narration is shown.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


public class TutorialDataLoader
{
    private static TutorialDataLoader _instance = null;
    private string currentLn = "en";
    /// <summary>
    /// Both placeholders take the language code, e.g. "en" gives Language/en/Tutorial_en.
    /// </summary>
    private string documentSrc = "Language/{0}/Tutorial_{0}";

    private TutorialData tutorialData = new TutorialData();

    public static TutorialDataLoader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialDataLoader();
            }
            return _instance;
        }
    }
    
    public TutorialData TutorialData
    {
        get
        {
            return tutorialData;
        }
    }

    private XmlDocument LoadDoc(string currentLn)
    {
        XmlDocument doc = null;

        doc = AssetLoader.LoadExternalXML(string.Format(documentSrc, currentLn));

        // Falls back to the English file when the current language's file is not found.
        if (doc == null)
        {
            doc = AssetLoader.LoadExternalXML(string.Format(documentSrc, "en"));
        }

        return doc;
    }

    public void Load()
    {
        currentLn = GlobalGameManager.instance.GetCurrentLanguage();
        
        XmlDocument doc = LoadDoc(currentLn);
        // The expected shape is root > step[index] > node[idx] > text.
        XmlNodeList rootNodeList = doc.SelectNodes("/root/step");

        List<TutorialData.TutorialStep> steps = new List<TutorialData.TutorialStep>();

        foreach (XmlNode rootNode in rootNodeList)
        {
            // load step index
            int step = (int) float.Parse(rootNode.Attributes.GetNamedItem("index").InnerText);
            
            List<TutorialData.TutorialNode> nodes = new List<TutorialData.TutorialNode>();
            XmlNodeList childNodeList = rootNode.SelectNodes("node");
            foreach (XmlNode childNode in childNodeList)
            {
                int idx = (int) float.Parse(childNode.Attributes.GetNamedItem("idx").InnerText);

                string text = string.Empty;
                XmlNode dataText = childNode.SelectSingleNode("text");
                // Nodes without a text child are dropped, so that Order gets no narration and the
                // previous message stays.
                if (dataText != null)
                {
                    text = dataText.InnerText;
                    TutorialData.TutorialNode node = new TutorialData.TutorialNode();
                    node.Init(idx, text);
                    nodes.Add(node);
                }
            }
            TutorialData.TutorialStep tutorialStep = new TutorialData.TutorialStep();
            tutorialStep.Init(step, nodes);
            steps.Add(tutorialStep);
        }
        
        // All steps are replaced in one call, so a reload with another language swaps all text at
        // once.
        tutorialData.Init(steps);
    }
}
