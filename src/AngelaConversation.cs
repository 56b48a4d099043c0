/*
 * Makes the advisor's messages for game events and hands them to AngelaConversationUI. The
 * messages come from Language/<lang>/AngelaMessage_<lang> (English when the language has none),
 * read on first use: one message element per AngelaMessageState, with an optional default text and
 * numbered variants. "{0}", "{1}"... in a text are filled with the names of the units passed in,
 * in order. With no popup in the scene the message is only logged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AngelaConversation
{
    private static AngelaConversation _instance;

    private AngelaMessageLib _lib;

    public static AngelaConversation instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AngelaConversation();
                _instance.Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reads the message table again, for example after a language change.
    /// </summary>
    public void Load()
    {
        string language = GlobalGameManager.instance == null ? "en" : GlobalGameManager.instance.GetCurrentLanguage();
        List<AngelaMessage> messages = new List<AngelaMessage>();
        XmlDocument doc = AssetLoader.LoadExternalXmlSafe("AngelaMessage", language, true);
        if (doc != null)
        {
            foreach (XmlNode node in doc.SelectNodes("angela_message_list/message"))
            {
                AngelaMessageState state = (AngelaMessageState)Enum.Parse(typeof(AngelaMessageState), node.Attributes.GetNamedItem("state").InnerText.Trim());
                AngelaMessagePos pos = AngelaMessagePos.DOWN;
                XmlNode posAttr = node.Attributes.GetNamedItem("pos");
                if (posAttr != null)
                {
                    pos = (AngelaMessagePos)Enum.Parse(typeof(AngelaMessagePos), posAttr.InnerText.Trim());
                }
                List<AngelaMessageUnit> units = new List<AngelaMessageUnit>();
                foreach (XmlNode descNode in node.SelectNodes("desc"))
                {
                    AngelaMessageUnit unit = new AngelaMessageUnit();
                    XmlNode idAttr = descNode.Attributes.GetNamedItem("id");
                    unit.id = idAttr == null ? units.Count : int.Parse(idAttr.InnerText);
                    unit.desc = descNode.InnerText.Trim();
                    units.Add(unit);
                }
                AngelaMessage message = new AngelaMessage(state, pos, units.ToArray());
                XmlNode defaultNode = node.SelectSingleNode("default");
                if (defaultNode != null)
                {
                    message.defaultFormat = defaultNode.InnerText.Trim();
                }
                messages.Add(message);
            }
        }
        _lib = new AngelaMessageLib(messages.ToArray());
    }

    /// <summary>
    /// Shows one of the state's variants, picked at random; a state with no variants says nothing.
    /// </summary>
    public void MakeMessage(AngelaMessageState state, params object[] param)
    {
        AngelaMessage message = _lib.GetMessage(state);
        if (message == null || message.list.Count == 0)
        {
            return;
        }
        Show(Format(message.GetUnit().desc, param), false, false);
    }

    /// <summary>
    /// Shows the state's default text (a random variant when it has none). interrupt drops the
    /// queued messages and shows this one at once; lockAfter keeps further messages out until the
    /// popup is unlocked. A lock set by someone else is respected either way.
    /// </summary>
    public void MakeDefaultMessage(AngelaMessageState state, bool interrupt, bool lockAfter, params object[] param)
    {
        AngelaMessage message = _lib.GetMessage(state);
        if (message == null)
        {
            return;
        }
        string format = message.defaultFormat;
        if (string.IsNullOrEmpty(format))
        {
            if (message.list.Count == 0)
            {
                return;
            }
            format = message.GetUnit().desc;
        }
        Show(Format(format, param), interrupt, lockAfter);
    }

    private static string Format(string format, object[] param)
    {
        object[] names = new object[param == null ? 0 : param.Length];
        for (int i = 0; i < names.Length; i++)
        {
            UnitModel unit = param[i] as UnitModel;
            names[i] = unit != null ? unit.GetUnitName() : param[i];
        }
        return string.Format(format, names);
    }

    private static void Show(string text, bool interrupt, bool lockAfter)
    {
        AngelaConversationUI ui = AngelaConversationUI.instance;
        if (ui == null)
        {
            Debug.Log("[Angela] " + text);
            return;
        }
        if (ui.isLock)
        {
            return;
        }
        if (interrupt)
        {
            ui.ClearAngelaMessage();
        }
        ui.AddAngelaMessage(text);
        if (lockAfter)
        {
            ui.Lock();
        }
    }
}
