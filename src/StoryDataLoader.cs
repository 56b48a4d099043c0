/*
 * Turns story-script XML into scenes made of command lists and passes the combined set to
 * StoryStaticDataModel. LoadStoryData is the entry point. It first builds the static ModTextLib
 * table of add-on text and the identifier pattern. It then reads each base story file named in the
 * StoryList resource, and every XML or TXT file in each add-on StoryData folder, through LoadData.
 * LoadData walks each scene's child elements with LoadStoryCommands, which dispatches on the
 * element name to one LoadCommand_ method per command; select and if recurse back into it for
 * their nested commands. Add-on scenes replace base scenes that share an id.
 */
using System;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Its only instance state is the identifier pattern; the add-on text table is static and shared by
/// every instance.
/// </summary>
public class StoryDataLoader
{
    /// <summary>
    /// Identifier pattern used by IsValidId: a letter or underscore, then letters, digits or
    /// underscores. So "_a1" and "hp" match, while "1a", "a-b" and "" do not. It stays null until
    /// LoadStoryData assigns it, so calling LoadData earlier throws on the first var_set,
    /// var_set_random or if.
    /// </summary>
    Regex idRegex;

    /// <summary>
    /// Appends one command per recognised child element to cmdList in document order, so list order
    /// is play order. Unlisted element names match no case and are skipped without a message. So
    /// are text and comment nodes, whose Name starts with '#'. select and if call back into this
    /// method for their own children, so nesting depth is limited only by the XML.
    /// </summary>
    private void LoadStoryCommands(XmlNode parent, StoryScriptCommandList cmdList)
    {
        foreach (XmlNode cmdNode in parent.ChildNodes)
        {
            string className = cmdNode.Name;
            switch (className)
            {
                case "wait": LoadCommand_wait(cmdNode, cmdList); break;
                case "character": LoadCommand_character(cmdNode, cmdList); break;
                case "bgm": LoadCommand_bgm(cmdNode, cmdList); break;
                case "sound": LoadCommand_sound(cmdNode, cmdList); break;
                case "camera_filter": LoadCommand_camera_filter(cmdNode, cmdList); break;
                case "add_filter": LoadCommand_add_filter(cmdNode, cmdList); break;
                case "remove_filter": LoadCommand_remove_filter(cmdNode, cmdList); break;
                case "background": LoadCommand_background(cmdNode, cmdList); break;
                case "move_background": LoadCommand_move_background(cmdNode, cmdList); break;
                case "cg": LoadCommand_cg(cmdNode, cmdList); break;
                case "remove_cg": LoadCommand_remove_cg(cmdNode, cmdList); break;
                case "call": LoadCommand_call(cmdNode, cmdList); break;
                case "position": LoadCommand_position(cmdNode, cmdList); break;
                case "disappear": LoadCommand_disappear(cmdNode, cmdList); break;
                case "speak": LoadCommand_speak(cmdNode, cmdList); break;
                case "set_anim": LoadCommand_set_anim(cmdNode, cmdList); break;
                case "var_set": LoadCommand_var_set(cmdNode, cmdList); break;
                case "var_set_random": LoadCommand_var_set_random(cmdNode, cmdList); break;
                case "dialogue": LoadCommand_dialogue(cmdNode, cmdList); break;
                case "show_exdiag": LoadCommand_show_exdiag(cmdNode, cmdList); break;
                case "hide_exdiag": LoadCommand_hide_exdiag(cmdNode, cmdList); break;
                case "show_ui": LoadCommand_show_ui(cmdNode, cmdList); break;
                case "hide_ui": LoadCommand_hide_ui(cmdNode, cmdList); break;
                case "hide_option": LoadCommand_hide_option(cmdNode, cmdList); break;
                case "select": LoadCommand_select(cmdNode, cmdList); break;
                case "if": LoadCommand_if(cmdNode, cmdList); break;
                case "return_title": LoadCommand_return_title(cmdNode, cmdList); break;

                case "ending": LoadCommand_ending(cmdNode, cmdList); break;

            }
        }
    }

    /// <summary>
    /// time is optional; without it the command keeps its field default. Text that float.Parse
    /// cannot read throws FormatException, which nothing here or in LoadData catches, so one bad
    /// value stops the whole load.
    /// </summary>
    private void LoadCommand_wait(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_wait cmd = new StoryScriptCommand_wait();
        XmlNode attr;
        attr = cmdNode.Attributes.GetNamedItem("time");
        if (attr != null) cmd.time = float.Parse(attr.InnerText);

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Every attribute is optional; id and sprite are stored exactly as written.
    /// </summary>
    private void LoadCommand_character(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_character cmd = new StoryScriptCommand_character();
        XmlNode attr;
        attr = cmdNode.Attributes.GetNamedItem("id");
        if (attr != null) cmd.id = attr.InnerText;

        attr = cmdNode.Attributes.GetNamedItem("name");
        // name holds a localization key, and the command stores the already-resolved string, which
        // is why LoadStoryData requires LocalizeTextDataModel to be loaded first.
        if (attr != null) cmd.name = LocalizeTextDataModel.instance.GetText(attr.InnerText);

        attr = cmdNode.Attributes.GetNamedItem("sprite");
        if (attr != null) cmd.spriteResourceName = attr.InnerText;

        attr = cmdNode.Attributes.GetNamedItem("color");
        int color;
        // color is hex RRGGBB without a prefix. For example, "FF8000" parses to 0xFF8000, giving
        // r=255, g=128 and b=0. With eight digits the top byte is dropped by the masks. Text that
        // fails to parse leaves all three channels at their defaults instead of throwing.
        if ((attr != null) && int.TryParse(attr.InnerText, System.Globalization.NumberStyles.HexNumber, null, out color))
        {
            cmd.color_b = color & 0xFF;
            cmd.color_g = (color >> 8) & 0xFF;
            cmd.color_r = (color >> 16) & 0xFF;
        }

        cmdList.list.Add(cmd);
    }
    /// <summary>
    /// src is required: GetNamedItem returns null for a missing attribute, and reading InnerText on
    /// that throws NullReferenceException. The value is stored as written, with no check that the
    /// resource exists.
    /// </summary>
    private void LoadCommand_bgm(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_bgm cmd = new StoryScriptCommand_bgm();
        cmd.src = cmdNode.Attributes.GetNamedItem("src").InnerText;
        cmdList.list.Add(cmd);
    }
    /// <summary>
    /// Same required src rule as bgm.
    /// </summary>
    private void LoadCommand_sound(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_sound cmd = new StoryScriptCommand_sound();
        cmd.src = cmdNode.Attributes.GetNamedItem("src").InnerText;
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Recognises four filter names, and any other value becomes NONE rather than an error. A
    /// missing filter attribute throws NullReferenceException at the InnerText read.
    /// </summary>
    private void LoadCommand_camera_filter(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_camera_filter cmd = new StoryScriptCommand_camera_filter();
        string attValue = cmdNode.Attributes.GetNamedItem("filter").InnerText;
        if (attValue != null)
            switch (attValue)
            {
                case "tv_distorted": cmd.filter = StoryScriptCameraFilter.TV_DISTORTED; break;
                case "tv_tiles": cmd.filter = StoryScriptCameraFilter.TV_TILES; break;
                case "grayscale": cmd.filter = StoryScriptCameraFilter.GRAYSCALE; break;
                case "color_sepia": cmd.filter = StoryScriptCameraFilter.COLOR_SEPIA; break;
                default: cmd.filter = StoryScriptCameraFilter.NONE; break;
            }
        else cmd.filter = StoryScriptCameraFilter.NONE;
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Maps the filter name to a StoryScriptCameraFilter value, and unknown names give NONE. For
    /// filters with settings, a helper reads extra attributes of the same element into cmd.param;
    /// for all others param stays unset. Keep the names in step with LoadCommand_remove_filter,
    /// where a name missing from its list maps to NONE on removal.
    /// </summary>
    private void LoadCommand_add_filter(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_add_filter_default cmd = new StoryScriptCommand_add_filter_default();
        string attValue = cmdNode.Attributes.GetNamedItem("filter").InnerText;
        if (attValue != null)
        {
            switch (attValue)
            {
                case "tv_distorted": cmd.filter = StoryScriptCameraFilter.TV_DISTORTED; break;

                case "tv_distorted_fade": cmd.filter = StoryScriptCameraFilter.TV_DISTORTED_FADE; break;
                case "tv_tiles": cmd.filter = StoryScriptCameraFilter.TV_TILES; break;
                case "grayscale": cmd.filter = StoryScriptCameraFilter.GRAYSCALE; break;
                case "color_sepia": cmd.filter = StoryScriptCameraFilter.COLOR_SEPIA; break;
                case "blur_bloom":
                    cmd.filter = StoryScriptCameraFilter.BLUR_BLOOM;
                    // blur_bloom also requires an effect attribute, because the helper reads it
                    // unconditionally.
                    cmd.param = LoadCommand_add_filter_BlurBloom(cmdNode);
                    break;
                case "tv_oldMovie2":
                    cmd.filter = StoryScriptCameraFilter.TV_OLD_MOVIE2;
                    // tv_oldMovie2 takes a numeric burn attribute instead of effect, and its param
                    // is null when burn is absent.
                    cmd.param = LoadCommand_add_filter_TvOldMovie2(cmdNode);
                    break;
                case "super_hexagon": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_HEXAGON; break;
                case "super_computer": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_COMPUTER; break;
                case "water_drop": cmd.filter = StoryScriptCameraFilter.AAA_WATER_DROP; break;
                case "blur_tilt_shift": cmd.filter = StoryScriptCameraFilter.BLURE_TILT_SHIFT; break;
                case "vision_rainbow": cmd.filter = StoryScriptCameraFilter.VISION_RAINBOW; break;
                case "blood_hit": cmd.filter = StoryScriptCameraFilter.AAA_BLOOD_HIT; break;
                case "blood": cmd.filter = StoryScriptCameraFilter.AAA_BLOOD; break;
                case "tv_vignetting": cmd.filter = StoryScriptCameraFilter.TV_VIGNETTING; break;

                case "3d_computer": cmd.filter = StoryScriptCameraFilter.D_COMPUTER; break;
                case "super_computer1": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_COMPUTER1; break;
                case "tv_arcade2": cmd.filter = StoryScriptCameraFilter.TV_ARCADE2; break;
                case "nightvision3": cmd.filter = StoryScriptCameraFilter.NIGHTVISION3; break;
                case "noise_tv1": cmd.filter = StoryScriptCameraFilter.NOISE_TV1; break;
                case "noise_tv2": cmd.filter = StoryScriptCameraFilter.NOISE_TV2; break;
                case "noise_tv3": cmd.filter = StoryScriptCameraFilter.NOISE_TV3; break;

                case "tv_artefact1": cmd.filter = StoryScriptCameraFilter.TV_ARTEFACT1; break;
                case "tv_artefact2": cmd.filter = StoryScriptCameraFilter.TV_ARTEFACT2; break;
                case "matrix": cmd.filter = StoryScriptCameraFilter.MATRIX; break;
                case "distortion_water_drop": cmd.filter = StoryScriptCameraFilter.DISTORTION_WATER_DROP; break;
                case "atmosphere_rain_pro": cmd.filter = StoryScriptCameraFilter.ATMOSPHERE_RAIN_PRO; break;

                case "earthquake": cmd.filter = StoryScriptCameraFilter.EARTHQUAKE; break;
                case "earthquake2": cmd.filter = StoryScriptCameraFilter.EARTHQUAKE2; break;
                // distortion_heat, distortion_dream2, blur_blurry, broken_screen, tv_broken_glass,
                // distortion_noise, blur_focus, fire_gradient and tv_noise likewise read an effect
                // attribute through their helpers. An add_filter for any of them without effect
                // therefore throws.
                case "distortion_heat":
                    cmd.filter = StoryScriptCameraFilter.DISTORTION_HEAT;
                    cmd.param = LoadCommand_add_filter_Distortion_Heat(cmdNode);
                    break;
                case "distortion_dream": cmd.filter = StoryScriptCameraFilter.DISTORTION_DREAM; break;
                case "distortion_dream2":
                    cmd.filter = StoryScriptCameraFilter.DISTORTION_DREAM2;
                    cmd.param = LoadCommand_add_filter_Distortion_Dream2(cmdNode);
                    break;
                case "light_water": cmd.filter = StoryScriptCameraFilter.LIGHT_WATER; break;
                case "glitch_mozaic": cmd.filter = StoryScriptCameraFilter.GLITCH_MOZAIC; break;
                case "tv_compression": cmd.filter = StoryScriptCameraFilter.TV_COMPRESSION; break;
                case "fx_drunk": cmd.filter = StoryScriptCameraFilter.FX_DRUNK; break;
                case "fx_drunk2": cmd.filter = StoryScriptCameraFilter.FX_DRUNK2; break;
                case "fx_drunk3": cmd.filter = StoryScriptCameraFilter.FX_DRUNK3; break;
                case "fx_glitch3": cmd.filter = StoryScriptCameraFilter.FX_GLITCH3; break;
                case "fx_drunk4": cmd.filter = StoryScriptCameraFilter.FX_DRUNK4; break;
                case "blizzard": cmd.filter = StoryScriptCameraFilter.BLIZZARD; break;
                case "atmosphere_rain": cmd.filter = StoryScriptCameraFilter.ATMOSPHERE_RAIN; break;
                case "distortion_shockwave": cmd.filter = StoryScriptCameraFilter.DISTORTION_SHOCKWAVE; break;
                case "blur_blurry":
                    cmd.filter = StoryScriptCameraFilter.BLUR_BLURRY;
                    cmd.param = LoadCommand_add_filter_Blur_Blurry(cmdNode);
                    break;

                case "distortion_flag": cmd.filter = StoryScriptCameraFilter.DISTORTION_FLAG; break;
                case "noise_tv_2": cmd.filter = StoryScriptCameraFilter.NOISE_TV_2; break;
                case "broken_screen":
                    cmd.filter = StoryScriptCameraFilter.BROKEN_SCREEN;
                    cmd.param = LoadCommand_add_filter_Broken_Screen(cmdNode);
                    break;
                case "tv_broken_glass":
                    cmd.filter = StoryScriptCameraFilter.TV_BROKEN_GLASS;
                    cmd.param = LoadCommand_add_filter_TV_Broken_Glass(cmdNode);
                    break;
                case "distortion_noise":
                    cmd.filter = StoryScriptCameraFilter.DISTORTION_NOISE;
                    cmd.param = LoadCommand_add_filter_Distortion_Noise(cmdNode);
                    break;

                case "tv_rewind": cmd.filter = StoryScriptCameraFilter.TV_REWIND; break;
                case "blur_focus":
                    cmd.filter = StoryScriptCameraFilter.BLUR_FOCUS;
                    cmd.param = LoadCommand_add_filter_Blur_Focus(cmdNode);
                    break;
                case "wing": cmd.filter = StoryScriptCameraFilter.WING; break;
                case "fire_gradient":
                    cmd.filter = StoryScriptCameraFilter.FIRE_GRADIENT;
                    cmd.param = LoadCommand_add_filter_Fire_Gradient(cmdNode);
                    break;
                case "tv_noise":
                    cmd.filter = StoryScriptCameraFilter.TV_NOISE;
                    cmd.param = LoadCommand_add_filter_Tv_Noise(cmdNode);
                    break;

                case "tv_vhs": cmd.filter = StoryScriptCameraFilter.TV_VHS; break;
                default: cmd.filter = StoryScriptCameraFilter.NONE; break;
            }
        }
        else cmd.filter = StoryScriptCameraFilter.NONE;

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Uses the same names as LoadCommand_add_filter but only sets the enum value. Removal never
    /// reads settings such as effect or burn, so those attributes may be left out.
    /// </summary>
    private void LoadCommand_remove_filter(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_remove_filter cmd = new StoryScriptCommand_remove_filter();
        string attValue = cmdNode.Attributes.GetNamedItem("filter").InnerText;
        if (attValue != null)
        {
            switch (attValue)
            {
                case "tv_distorted": cmd.filter = StoryScriptCameraFilter.TV_DISTORTED; break;
                case "tv_distorted_fade": cmd.filter = StoryScriptCameraFilter.TV_DISTORTED_FADE; break;
                case "tv_tiles": cmd.filter = StoryScriptCameraFilter.TV_TILES; break;
                case "grayscale": cmd.filter = StoryScriptCameraFilter.GRAYSCALE; break;
                case "color_sepia": cmd.filter = StoryScriptCameraFilter.COLOR_SEPIA; break;
                case "blur_bloom": cmd.filter = StoryScriptCameraFilter.BLUR_BLOOM; break;
                case "tv_oldMovie2": cmd.filter = StoryScriptCameraFilter.TV_OLD_MOVIE2; break;
                case "super_hexagon": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_HEXAGON; break;
                case "super_computer": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_COMPUTER; break;
                case "water_drop": cmd.filter = StoryScriptCameraFilter.AAA_WATER_DROP; break;
                case "blur_tilt_shift": cmd.filter = StoryScriptCameraFilter.BLURE_TILT_SHIFT; break;
                case "vision_rainbow": cmd.filter = StoryScriptCameraFilter.VISION_RAINBOW; break;
                case "blood_hit": cmd.filter = StoryScriptCameraFilter.AAA_BLOOD_HIT; break;
                case "blood": cmd.filter = StoryScriptCameraFilter.AAA_BLOOD; break;
                case "tv_vignetting": cmd.filter = StoryScriptCameraFilter.TV_VIGNETTING; break;


                case "3d_computer": cmd.filter = StoryScriptCameraFilter.D_COMPUTER; break;
                case "super_computer1": cmd.filter = StoryScriptCameraFilter.AAA_SUPER_COMPUTER1; break;
                case "tv_arcade2": cmd.filter = StoryScriptCameraFilter.TV_ARCADE2; break;
                case "nightvision3": cmd.filter = StoryScriptCameraFilter.NIGHTVISION3; break;
                case "noise_tv1": cmd.filter = StoryScriptCameraFilter.NOISE_TV1; break;
                case "noise_tv2": cmd.filter = StoryScriptCameraFilter.NOISE_TV2; break;
                case "noise_tv3": cmd.filter = StoryScriptCameraFilter.NOISE_TV3; break;

                case "tv_artefact1": cmd.filter = StoryScriptCameraFilter.TV_ARTEFACT1; break;
                case "tv_artefact2": cmd.filter = StoryScriptCameraFilter.TV_ARTEFACT2; break;
                case "matrix": cmd.filter = StoryScriptCameraFilter.MATRIX; break;
                case "distortion_water_drop": cmd.filter = StoryScriptCameraFilter.DISTORTION_WATER_DROP; break;
                case "atmosphere_rain_pro": cmd.filter = StoryScriptCameraFilter.ATMOSPHERE_RAIN_PRO; break;

                case "earthquake": cmd.filter = StoryScriptCameraFilter.EARTHQUAKE; break;
                case "earthquake2": cmd.filter = StoryScriptCameraFilter.EARTHQUAKE2; break;
                case "distortion_heat": cmd.filter = StoryScriptCameraFilter.DISTORTION_HEAT; break;
                case "distortion_dream": cmd.filter = StoryScriptCameraFilter.DISTORTION_DREAM; break;
                case "distortion_dream2": cmd.filter = StoryScriptCameraFilter.DISTORTION_DREAM2; break;
                case "light_water": cmd.filter = StoryScriptCameraFilter.LIGHT_WATER; break;
                case "glitch_mozaic": cmd.filter = StoryScriptCameraFilter.GLITCH_MOZAIC; break;
                case "tv_compression": cmd.filter = StoryScriptCameraFilter.TV_COMPRESSION; break;
                case "fx_drunk": cmd.filter = StoryScriptCameraFilter.FX_DRUNK; break;
                case "fx_drunk2": cmd.filter = StoryScriptCameraFilter.FX_DRUNK2; break;
                case "fx_drunk3": cmd.filter = StoryScriptCameraFilter.FX_DRUNK3; break;
                case "fx_glitch3": cmd.filter = StoryScriptCameraFilter.FX_GLITCH3; break;
                case "fx_drunk4": cmd.filter = StoryScriptCameraFilter.FX_DRUNK4; break;
                case "blizzard": cmd.filter = StoryScriptCameraFilter.BLIZZARD; break;
                case "atmosphere_rain": cmd.filter = StoryScriptCameraFilter.ATMOSPHERE_RAIN; break;
                case "distortion_shockwave": cmd.filter = StoryScriptCameraFilter.DISTORTION_SHOCKWAVE; break;
                case "blur_blurry": cmd.filter = StoryScriptCameraFilter.BLUR_BLURRY; break;

                case "distortion_flag": cmd.filter = StoryScriptCameraFilter.DISTORTION_FLAG; break;
                case "noise_tv_2": cmd.filter = StoryScriptCameraFilter.NOISE_TV_2; break;
                case "broken_screen": cmd.filter = StoryScriptCameraFilter.BROKEN_SCREEN; break;
                case "tv_broken_glass": cmd.filter = StoryScriptCameraFilter.TV_BROKEN_GLASS; break;
                case "distortion_noise": cmd.filter = StoryScriptCameraFilter.DISTORTION_NOISE; break;

                case "tv_rewind": cmd.filter = StoryScriptCameraFilter.TV_REWIND; break;
                case "blur_focus": cmd.filter = StoryScriptCameraFilter.BLUR_FOCUS; break;
                case "wing": cmd.filter = StoryScriptCameraFilter.WING; break;
                case "fire_gradient": cmd.filter = StoryScriptCameraFilter.FIRE_GRADIENT; break;
                case "tv_noise": cmd.filter = StoryScriptCameraFilter.TV_NOISE; break;

                case "tv_vhs": cmd.filter = StoryScriptCameraFilter.TV_VHS; break;
                default: cmd.filter = StoryScriptCameraFilter.NONE; break;
            }
        }
        else cmd.filter = StoryScriptCameraFilter.NONE;

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// The effect-based helpers share one shape. effect is required, and a missing one throws at
    /// InnerText. Only the exact, case-sensitive value "fade" sets the flag; any other value still
    /// returns a parameter object with fade left false.
    /// </summary>
    private StoryFilterParameter LoadCommand_add_filter_BlurBloom(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_BlurBloom ret = new StoryFilterParameter_BlurBloom();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Same effect rule as the blur_bloom helper: "fade" sets fade, and anything else leaves it
    /// false.
    /// </summary>
    private StoryFilterParameter LoadCommand_add_filter_Distortion_Heat(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Distortion_Heat ret = new StoryFilterParameter_Distortion_Heat();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Distortion_Dream2(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Distortion_Dream2 ret = new StoryFilterParameter_Distortion_Dream2();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Unlike the effect helpers, this returns null when burn is missing, so users of this param
    /// see null. For example, burn="0.3" gives a parameter with burn 0.3, while a non-numeric burn
    /// throws FormatException.
    /// </summary>
    private StoryFilterParameter LoadCommand_add_filter_TvOldMovie2(XmlNode cmdNode)
    {
        XmlNode attr_burn = cmdNode.Attributes.GetNamedItem("burn");
        if (attr_burn != null)
        {
            StoryFilterParameter_TvOldMovie2 ret = new StoryFilterParameter_TvOldMovie2();
            ret.burn = float.Parse(attr_burn.InnerText);
            return ret;
        }
        return null;
    }

    /// <summary>
    /// The recognised effect value here is "amount", not "fade". It sets the amount flag, and
    /// effect="fade" on blur_blurry sets nothing.
    /// </summary>
    private StoryFilterParameter LoadCommand_add_filter_Blur_Blurry(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Blur_Blurry ret = new StoryFilterParameter_Blur_Blurry();
        switch (attr_effect.InnerText)
        {
            case "amount":
                ret.amount = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Broken_Screen(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Broken_Screen ret = new StoryFilterParameter_Broken_Screen();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_TV_Broken_Glass(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_TV_Broken_Glass ret = new StoryFilterParameter_TV_Broken_Glass();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Distortion_Noise(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Distortion_Noise ret = new StoryFilterParameter_Distortion_Noise();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Blur_Focus(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Blur_Focus ret = new StoryFilterParameter_Blur_Focus();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Fire_Gradient(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Fire_Gradient ret = new StoryFilterParameter_Fire_Gradient();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    private StoryFilterParameter LoadCommand_add_filter_Tv_Noise(XmlNode cmdNode)
    {
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        StoryFilterParameter_Tv_Noise ret = new StoryFilterParameter_Tv_Noise();
        switch (attr_effect.InnerText)
        {
            case "fade":
                ret.fade = true;
                break;
        }
        return ret;
    }

    /// <summary>
    /// src is required, while effect and y are optional.
    /// </summary>
    private void LoadCommand_background(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_background cmd = new StoryScriptCommand_background();
        cmd.src = cmdNode.Attributes.GetNamedItem("src").InnerText;

        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        if (attr_effect != null)
        {
            // Unknown effect names fall to DEFAULT. "left-right" is accepted but sets nothing,
            // leaving effect at whatever the command object starts with.
            switch (attr_effect.InnerText)
            {
                case "none": cmd.effect = StoryCGFadeEffect.NONE; break;
                case "blink": cmd.effect = StoryCGFadeEffect.BLINK; break;
                case "fade": cmd.effect = StoryCGFadeEffect.FADE; break;
                case "clock": cmd.effect = StoryCGFadeEffect.CLOCK; break;
                case "horizon": cmd.effect = StoryCGFadeEffect.HORIZON; break;
                case "left-right": break;
                default: cmd.effect = StoryCGFadeEffect.DEFAULT; break;
            }
        }

        XmlNode attr_y = cmdNode.Attributes.GetNamedItem("y");
        // y sets the vertical position; without it posY keeps its default.
        if ((attr_y != null)) cmd.posY = float.Parse(attr_y.InnerText);

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Both attributes are optional, but one that is present must parse as a float or the load
    /// throws.
    /// </summary>
    private void LoadCommand_move_background(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_move_background cmd = new StoryScriptCommand_move_background();

        XmlNode attr_time = cmdNode.Attributes.GetNamedItem("time");
        if (attr_time != null) cmd.time = float.Parse(attr_time.InnerText);
        XmlNode attr_y = cmdNode.Attributes.GetNamedItem("y");
        if (attr_y != null) cmd.posY = float.Parse(attr_y.InnerText);
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Same attribute handling as LoadCommand_background: required src, optional effect with the
    /// same name table, and optional y.
    /// </summary>
    private void LoadCommand_cg(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_cg cmd = new StoryScriptCommand_cg();
        cmd.src = cmdNode.Attributes.GetNamedItem("src").InnerText;

        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        if (attr_effect != null)
        {
            switch (attr_effect.InnerText)
            {
                case "none": cmd.effect = StoryCGFadeEffect.NONE; break;
                case "blink": cmd.effect = StoryCGFadeEffect.BLINK; break;
                case "fade": cmd.effect = StoryCGFadeEffect.FADE; break;
                case "clock": cmd.effect = StoryCGFadeEffect.CLOCK; break;
                case "horizon": cmd.effect = StoryCGFadeEffect.HORIZON; break;
                case "left-right": break;
                default: cmd.effect = StoryCGFadeEffect.DEFAULT; break;
            }
        }

        XmlNode attr_y = cmdNode.Attributes.GetNamedItem("y");
        if ((attr_y != null)) cmd.posY = float.Parse(attr_y.InnerText);

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Takes only an effect, using the same name table as cg and background. No src is read, so the
    /// command names no image.
    /// </summary>
    private void LoadCommand_remove_cg(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_remove_cg cmd = new StoryScriptCommand_remove_cg();
        XmlNode attr_effect = cmdNode.Attributes.GetNamedItem("effect");
        if (attr_effect != null)
        {
            switch (attr_effect.InnerText)
            {
                case "none": cmd.effect = StoryCGFadeEffect.NONE; break;
                case "blink": cmd.effect = StoryCGFadeEffect.BLINK; break;
                case "fade": cmd.effect = StoryCGFadeEffect.FADE; break;
                case "clock": cmd.effect = StoryCGFadeEffect.CLOCK; break;
                case "horizon": cmd.effect = StoryCGFadeEffect.HORIZON; break;
                case "left-right": break;
                default: cmd.effect = StoryCGFadeEffect.DEFAULT; break;
            }
        }
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// The target is the element's whole InnerText, which joins the text of any child nodes. It is
    /// stored untrimmed, so surrounding whitespace is kept.
    /// </summary>
    private void LoadCommand_call(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_call cmd = new StoryScriptCommand_call();
        cmd.value = cmdNode.InnerText;
        cmdList.list.Add(cmd);
    }

    private void LoadCommand_position(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_postion cmd = new StoryScriptCommand_postion();// <position character="" position="" to="" />
        XmlNode attr_character = cmdNode.Attributes.GetNamedItem("character");
        if (attr_character != null) cmd.character = attr_character.InnerText;
        XmlNode attr_pos = cmdNode.Attributes.GetNamedItem("position");
        // position goes through the direction converter. Only "left" and "right" mean anything
        // there, and every other value, such as "center", becomes LEFT.
        if (attr_pos != null) cmd.position = ConvertToDirectionEnum(attr_pos.InnerText);
        XmlNode attr_to = cmdNode.Attributes.GetNamedItem("to");
        // to uses the placement converter. For example, "right-more" gives RIGHT_MORE, and an
        // unrecognised string gives NONE.
        if (attr_to != null) cmd.to = ConvertToPosEnum(attr_to.InnerText);
        XmlNode attr_dir = cmdNode.Attributes.GetNamedItem("direction");
        if (attr_dir != null) cmd.direction = ConvertToDirectionEnum(attr_dir.InnerText);
        XmlNode attr_y = cmdNode.Attributes.GetNamedItem("y");
        if (attr_y != null)
        {
            // The flag records that y was present, so an explicit y of 0 can be told apart from no
            // y at all.
            cmd.settingPosY = true;
            cmd.posY = float.Parse(attr_y.InnerText);
        }

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Same character and position handling as the position command, without to, direction or y.
    /// </summary>
    private void LoadCommand_disappear(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_disappear cmd = new StoryScriptCommand_disappear();
        XmlNode attr_character = cmdNode.Attributes.GetNamedItem("character");
        if (attr_character != null) cmd.character = attr_character.InnerText;
        XmlNode attr_pos = cmdNode.Attributes.GetNamedItem("position");
        if (attr_pos != null) cmd.position = ConvertToDirectionEnum(attr_pos.InnerText);
        cmdList.list.Add(cmd);
    }

    private void LoadCommand_speak(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_speak cmd = new StoryScriptCommand_speak();
        XmlNode attr_speaker = cmdNode.Attributes.GetNamedItem("speaker");
        if (attr_speaker != null) cmd.speaker = attr_speaker.InnerText;
        XmlNode attr_anim = cmdNode.Attributes.GetNamedItem("anim");
        if (attr_anim != null) cmd.anim = attr_anim.InnerText;
        XmlNode attr_speakType = cmdNode.Attributes.GetNamedItem("type");
        // Only "none" and "auto" change speakType; any other value, or no attribute, leaves the
        // command's default.
        if (attr_speakType != null)
        {
            switch (attr_speakType.InnerText)
            {
                case "none": cmd.speakType = StoryScriptSpeakType.NONE; break;
                case "auto": cmd.speakType = StoryScriptSpeakType.AUTO; break;
            }
        }
        var textLocation = cmdNode.InnerText;
        // Inner text is either a localization key or "custom/<key>" for add-on text from
        // ModTextLib, and the prefix test ignores case. Only the segment after the first slash is
        // used, so "Custom/intro/x" looks up "intro".
        var seperateTextLocation = textLocation.Split('/');
        if(seperateTextLocation[0].ToLower() == "custom")
        {
            cmd.text = GetModText(seperateTextLocation[1]);
        }
        else
        {
            // Here the full inner text is the key, not its first segment, so a localization key
            // that contains slashes still resolves.
            cmd.text = LocalizeTextDataModel.instance.GetText(cmdNode.InnerText);
        }

        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Both attributes are optional and stored as written.
    /// </summary>
    private void LoadCommand_set_anim(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_set_anim cmd = new StoryScriptCommand_set_anim();
        XmlNode attr_character = cmdNode.Attributes.GetNamedItem("character");
        if (attr_character != null) cmd.character = attr_character.InnerText;
        XmlNode attr_anim = cmdNode.Attributes.GetNamedItem("anim");
        if (attr_anim != null) cmd.anim = attr_anim.InnerText;
        cmdList.list.Add(cmd);
    }

    private void LoadCommand_var_set(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_var_set cmd = new StoryScriptCommand_var_set();
        // id is required; without it InnerText throws instead of logging.
        cmd.id = cmdNode.Attributes.GetNamedItem("id").InnerText;
        // An id that fails the identifier pattern logs an error and drops this command, while
        // loading continues with the next element.
        if (!IsValidId(cmd.id))
        {
            Debug.LogError("var_set >> id : " + cmd.id + " is invalid ID.");
            return;
        }

        // The value is either a variable name or an integer literal. If it is neither,
        // TryGetStoryScriptValue has already logged, and the command is dropped.
        if (!TryGetStoryScriptValue(cmdNode.InnerText, out cmd.value)) return;

        cmdList.list.Add(cmd);
    }

    private void LoadCommand_var_set_random(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_var_set_random cmd = new StoryScriptCommand_var_set_random();

        cmd.id = cmdNode.Attributes.GetNamedItem("id").InnerText;
        if (!IsValidId(cmd.id))
        {
            Debug.LogError("var_set_random >> id : " + cmd.id + " is invalid ID.");
            return;
        }

        XmlNode node_min = cmdNode.Attributes.GetNamedItem("min");
        if (node_min != null)
        {
            // min is optional, but when present it must be an int of 0 or more. So "0" passes,
            // while "-1" or "1.5" drops the command with an error. Without min, cmd.min keeps its
            // default.
            if (!int.TryParse(node_min.InnerText, out cmd.min) || cmd.min < 0)
            {
                Debug.LogError("var_set_random >> min : " + node_min.InnerText + " must be natural number.");
                return;
            }
        }

        // max is required and must be a non-negative int. A missing max throws at InnerText
        // instead of logging.
        if (!int.TryParse(cmdNode.Attributes.GetNamedItem("max").InnerText, out cmd.max) || cmd.max < 0)
        {
            Debug.LogError("var_set_random >> max : " + cmdNode.Attributes.GetNamedItem("max").InnerText + " must be natural number.");
            return;
        }

        cmdList.list.Add(cmd);
    }



    /// <summary>
    /// type is required. "default", "letter", "narration" and "hide" are recognised; any other
    /// value leaves the command's initial type but still adds the command.
    /// </summary>
    private void LoadCommand_dialogue(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_dialogue_box cmd = new StoryScriptCommand_dialogue_box();
        string attType = cmdNode.Attributes.GetNamedItem("type").InnerText;
        switch (attType)
        {
            case "default": cmd.type = StoryDialogueBoxType.DEFAULT; break;
            case "letter": cmd.type = StoryDialogueBoxType.LETTER; break;
            case "narration": cmd.type = StoryDialogueBoxType.NARRATION; break;
            case "hide": cmd.type = StoryDialogueBoxType.HIDE; break;
        }
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// The inner text is a localization key, resolved once at load time.
    /// </summary>
    public void LoadCommand_show_exdiag(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_show_exdiag cmd = new StoryScriptCommand_show_exdiag();
        cmd.text = LocalizeTextDataModel.instance.GetText(cmdNode.InnerText);
        cmdList.list.Add(cmd);
    }
    /// <summary>
    /// hide_exdiag, show_ui, hide_ui and hide_option carry no data; the element's attributes and
    /// content are ignored.
    /// </summary>
    public void LoadCommand_hide_exdiag(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_hide_exdiag cmd = new StoryScriptCommand_hide_exdiag();
        cmdList.list.Add(cmd);
    }
    public void LoadCommand_show_ui(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_show_ui cmd = new StoryScriptCommand_show_ui();
        cmdList.list.Add(cmd);
    }
    public void LoadCommand_hide_ui(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_hide_ui cmd = new StoryScriptCommand_hide_ui();
        cmdList.list.Add(cmd);
    }
    public void LoadCommand_hide_option(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_hide_option cmd = new StoryScriptCommand_hide_option();
        cmdList.list.Add(cmd);
    }

    private void LoadCommand_select(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_select cmd = new StoryScriptCommand_select();
        // Only direct children named option are read, and other children of select are ignored.
        // Each option needs a text attribute holding a localization key. Its own children form
        // that option's command list through the same dispatcher, so an option can hold further
        // select or if blocks.
        foreach (XmlNode option in cmdNode.SelectNodes("option"))
        {
            StoryScriptCommand_select_option cmdOption = new StoryScriptCommand_select_option();
            cmdOption.text = LocalizeTextDataModel.instance.GetText(option.Attributes.GetNamedItem("text").InnerText);
            LoadStoryCommands(option, cmdOption.cmd);
            cmd.options.Add(cmdOption);
        }
        cmdList.list.Add(cmd);
    }

    private void LoadCommand_if(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_if cmd = new StoryScriptCommand_if();

        XmlNode attr_op = cmdNode.Attributes.GetNamedItem("op");
        XmlNode attr_val1 = cmdNode.Attributes.GetNamedItem("val1");
        XmlNode attr_val2 = cmdNode.Attributes.GetNamedItem("val2");
        // All three attributes are required. If any is missing, the error is logged and the whole
        // if block, including its nested commands, is left out.
        if (attr_op == null || attr_val1 == null || attr_val2 == null)
        {
            Debug.LogError("if >> 'op','val1','val2' atrributs is needed");
            return;
        }

        // "=" and "==" both mean EQUAL. An operator outside this list matches no case and leaves
        // cmd.op at its initial value, with no error.
        switch (attr_op.InnerText)
        {
            case "=":
            case "==": cmd.op = StoryScriptOperator.EQUAL; break;
            case "!=": cmd.op = StoryScriptOperator.NOT_EQUAL; break;
            case ">": cmd.op = StoryScriptOperator.GREATER; break;
            case ">=": cmd.op = StoryScriptOperator.GREATER_EQUAL; break;
            case "<": cmd.op = StoryScriptOperator.LESS; break;
            case "<=": cmd.op = StoryScriptOperator.LESS_EQUAL; break;

        }
        // Each operand is a variable name or an integer literal. For example, val1="gold"
        // val2="10" op=">=" compares variable gold with 10. A failing operand drops the block
        // before any nested command is parsed.
        if (!TryGetStoryScriptValue(attr_val1.InnerText, out cmd.val1)) return;
        if (!TryGetStoryScriptValue(attr_val2.InnerText, out cmd.val2)) return;


        // Child elements become the if's own command list, not entries in the outer list.
        LoadStoryCommands(cmdNode, cmd.cmd);
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Like hide_ui, return_title and ending take no data.
    /// </summary>
    public void LoadCommand_return_title(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_return_title cmd = new StoryScriptCommand_return_title();
        cmdList.list.Add(cmd);
    }

    public void LoadCommand_ending(XmlNode cmdNode, StoryScriptCommandList cmdList)
    {
        StoryScriptCommand_ending cmd = new StoryScriptCommand_ending();
        cmdList.list.Add(cmd);
    }

    /// <summary>
    /// Maps a placement name to its enum. Null, or any string outside the nine names, gives NONE,
    /// so a misspelt slot passes without an error.
    /// </summary>
    private StoryScriptPosEnum ConvertToPosEnum(string str)
    {
        if (str != null)
            switch (str)
            {
                case "left-near": return StoryScriptPosEnum.LEFT_NEAR;
                case "left": return StoryScriptPosEnum.LEFT;
                case "left-more": return StoryScriptPosEnum.LEFT_MORE;
                case "left-full": return StoryScriptPosEnum.LEFT_FULL;
                case "right-near": return StoryScriptPosEnum.RIGHT_NEAR;
                case "right": return StoryScriptPosEnum.RIGHT;
                case "right-more": return StoryScriptPosEnum.RIGHT_MORE;
                case "right-full": return StoryScriptPosEnum.RIGHT_FULL;
                case "center": return StoryScriptPosEnum.CENTER;
            }
        return StoryScriptPosEnum.NONE;
    }

    /// <summary>
    /// Only "left" and "right" are recognised; null and every other string give LEFT, so this
    /// converter can never yield a "no direction" value.
    /// </summary>
    private StoryScriptDirectionEnum ConvertToDirectionEnum(string str)
    {
        if (str != null)
            switch (str)
            {
                case "left": return StoryScriptDirectionEnum.LEFT;
                case "right": return StoryScriptDirectionEnum.RIGHT;
            }
        return StoryScriptDirectionEnum.LEFT;
    }

    /// <summary>
    /// A string matching the identifier pattern becomes a variable reference; anything else must
    /// parse as an int. For example, "hp" gives variable hp, and "-3" fails the pattern but parses
    /// as literal -3. "3.5" and "a-b" log an error and return false with a null value. Because the
    /// id test runs first, a valid name is never read as a number.
    /// </summary>
    private bool TryGetStoryScriptValue(string valueStr, out StoryScriptValue value)
    {
        if (IsValidId(valueStr))
        {
            value = new StoryScriptValue(valueStr);
        }
        else
        {
            int iValue;
            if (!int.TryParse(valueStr, out iValue))
            {
                Debug.LogError("value : " + valueStr + " is invalid string");
                value = null;
                return false;
            }
            value = new StoryScriptValue(iValue);
        }
        return true;
    }

    /// <summary>
    /// Needs idRegex set by LoadStoryData; Regex.IsMatch throws ArgumentNullException for a null id
    /// string.
    /// </summary>
    private bool IsValidId(string id)
    {
        return idRegex.IsMatch(id);
    }

    /// <summary>
    /// Parses one story XML string and adds its scenes to dictionary. Each scene child of root
    /// needs an id attribute. Add throws ArgumentException when that id is already present, so
    /// LoadStoryData gathers base and add-on files into separate dictionaries before merging.
    /// </summary>
    public void LoadData(string str, Dictionary<string, StoryScriptScene> dictionary)
    {

        XmlDocument doc = new XmlDocument();
        // With the resolver cleared, the parser does not fetch external DTDs or entities
        // referenced in the script text.
        doc.XmlResolver = null;
        doc.LoadXml(str);

        // The document element must be named root; otherwise SelectSingleNode returns null and the
        // next loop throws NullReferenceException.
        XmlNode root = doc.SelectSingleNode("root");

        foreach (XmlNode sceneNode in root.SelectNodes("scene"))
        {
            StoryScriptScene scene = new StoryScriptScene();
            scene.id = sceneNode.Attributes.GetNamedItem("id").InnerText;
            LoadStoryCommands(sceneNode, scene.cmd);
            dictionary.Add(scene.id, scene);
        }
    }

    /// <summary>
    /// Looks up add-on text by key in the static ModTextLib and returns the literal "UNKNOWN" for
    /// an absent key, so a missing entry shows up as text instead of failing. ModTextLib must
    /// already be assigned, which LoadModStroyData does at the start of LoadStoryData.
    /// </summary>
    public string GetModText(string str)
    {
        string result = null;
        if (ModTextLib.TryGetValue(str, out result))
            {
            return result;
            }
        return "UNKNOWN";
    }

    /// <summary>
    /// Reads a localize document of text elements, each with an id attribute, into dic. Entries are
    /// set by indexer, so a repeated id within one file, or across files sharing one dic, keeps the
    /// last value read instead of throwing.
    /// </summary>
    public void XmlLoad(string data, Dictionary<string, string> dic)
    {

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(data);
        XmlNode root = doc.SelectSingleNode("localize");
        foreach (XmlNode textNode in root.SelectNodes("text"))
        {
            string key = textNode.Attributes.GetNamedItem("id").InnerText;
            dic[key] = textNode.InnerText;
        }
    }

    /// <summary>
    /// Add-on text table read by GetModText. Being static, it is shared by every loader instance
    /// and replaced whole each time LoadModStroyData runs.
    /// </summary>
    public static Dictionary<string, string> ModTextLib;
    /// <summary>
    /// Gathers every file in each add-on's StoryData/text/&lt;current language&gt; folder into one
    /// table. Folders are visited in DirList order and files in GetFiles order, and a key seen
    /// again overwrites the earlier one. Every file is parsed as XML whatever its extension. The
    /// table is built locally and assigned at the end, so a parse failure part way leaves
    /// ModTextLib unchanged.
    /// </summary>
    public void LoadModStroyData()
    {
        Dictionary<string, string> patchTextData = new Dictionary<string, string>();
        DirectoryInfo baseInfo;
        string lang = GlobalGameManager.instance.GetCurrentLanguage();
        foreach (DirectoryInfo eachDir in Add_On.instance.DirList)
        {
            if (Directory.Exists(eachDir.FullName + "/StoryData/text/" + lang))
            {
                baseInfo = new DirectoryInfo(eachDir.FullName + "/StoryData/text/" + lang);
                if (baseInfo.GetFiles().Length != 0)
                {
                    foreach (System.IO.FileInfo filePatch in baseInfo.GetFiles())
                    {
                        string str = File.ReadAllText(filePatch.FullName);
                        XmlLoad(str, patchTextData);
                    }
                }
            }
        }
        ModTextLib = patchTextData;
    }

    public void LoadStoryData()
    {
        // Add-on text is loaded before the localization check, so ModTextLib is set even when this
        // method returns early below.
        LoadModStroyData();
        if (!LocalizeTextDataModel.instance.loaded)
        {
            Debug.LogError("LocalizeTextDataModel is not loaded");
            return;
        }

        // Must be assigned before any LoadData call, because var_set, var_set_random and if
        // validate ids through it.
        idRegex = new Regex("^[_a-zA-Z][_a-zA-Z0-9]*$");

        string[] fileList = GetStoryList();

        Dictionary<string, StoryScriptScene> scenes = new Dictionary<string, StoryScriptScene>();

        foreach (string name in fileList)
        {
            // Base story files are read from disk under the game's data path. The first time a
            // file is missing it is written out from the built-in resource; after that the disk
            // copy is read, so edits to it take effect on later loads. If the resource is missing
            // too, textAsset is null and the write throws.
            if (!File.Exists(Application.dataPath + "/Managed/BaseMod/StoryData/" + name + ".xml"))
            {
                TextAsset textAsset = Resources.Load<TextAsset>("xml/Story/" + name);
                File.WriteAllText(Application.dataPath + "/Managed/BaseMod/StoryData/" + name + ".xml", textAsset.text);
            }
            string str = File.ReadAllText(Application.dataPath + "/Managed/BaseMod/StoryData/" + name + ".xml");
            // All base files share scenes, so the same scene id in two base files throws from
            // LoadData's Add.
            LoadData(str, scenes);
        }


        Dictionary<string, StoryScriptScene> addOnScenes = new Dictionary<string, StoryScriptScene>();
        foreach (DirectoryInfo eachDir in Add_On.instance.DirList)
        {
            if (Directory.Exists(eachDir.FullName + "/StoryData"))
            {
                DirectoryInfo baseInfo = new DirectoryInfo(eachDir.FullName + "/StoryData");
                if (baseInfo.GetFiles().Length != 0)
                {
                    foreach (System.IO.FileInfo filePatch in baseInfo.GetFiles())
                    {
                        // The extension test is a case-sensitive substring match, so ".xml" and
                        // ".txt" qualify while ".XML" does not; other files are skipped.
                        if (filePatch.Extension.Contains("xml")|| filePatch.Extension.Contains("txt"))
                        {
                            string str = File.ReadAllText(filePatch.FullName);
                            // All add-on folders share addOnScenes, and LoadData uses Add. If two
                            // add-on files define the same scene id, an ArgumentException stops
                            // the rest of the load.
                            LoadData(str, addOnScenes);
                        }
                        else { continue; }
                    }
                }
            }
        }
        // Add-on scenes are merged by indexer, so an add-on scene replaces a base scene with the
        // same id instead of throwing.
        foreach (KeyValuePair<string, StoryScriptScene> kvp in addOnScenes)
        {
            scenes[kvp.Key] = kvp.Value;
        }


        // The merged table is handed over in one call, so nothing reaches StoryStaticDataModel if
        // an earlier step threw.
        StoryStaticDataModel.instance.Init(scenes);
    }

    /// <summary>
    /// Reads the StoryList resource, whose story_list root holds story elements. Each element's
    /// text is a base story name, used both as the resource path under xml/Story and as the file
    /// name on disk. Names are returned in document order.
    /// </summary>
    private string[] GetStoryList()
    {
        TextAsset xmlFile = Resources.Load<TextAsset>("xml/Story/StoryList");

        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(xmlFile.text);

        XmlNode parentNode = xDoc.SelectSingleNode("story_list");
        XmlNodeList nodeList = parentNode.SelectNodes("story");
        List<string> storyFilenames = new List<string>();
        foreach (XmlNode node in nodeList)
        {
            storyFilenames.Add(node.InnerText);
        }

        return storyFilenames.ToArray();
    }

}
