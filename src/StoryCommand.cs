/*
 * Data for story-script commands. StoryScriptValue holds either a named variable reference or an
 * integer constant. Each command type is a small bag of fields deriving from the empty
 * StoryScriptCommandData base, so all commands can be handled through one common type.
 */
using System;

public class StoryScriptValue
{
    /// <summary>
    /// valueType says which field counts. A VARIABLE uses id and leaves value at 0, while a
    /// CONSTANT uses value and leaves id null.
    /// </summary>
    public enum ValueType { VARIABLE = 0, CONSTANT = 1 }
    public ValueType valueType;
    public string id;
    public int value;

    public StoryScriptValue(string id) {
        this.valueType = ValueType.VARIABLE;
        this.id = id;
    }

    public StoryScriptValue(int value) {
        this.valueType = ValueType.CONSTANT;
        this.value = value;
    }
}

// command classes -----
public class StoryScriptCommandData
{

}

public class StoryScriptCommand_call : StoryScriptCommandData
{
    public string value;
}

public class StoryScriptCommand_wait: StoryScriptCommandData
{
    public float time;
}

public class StoryScriptCommand_character: StoryScriptCommandData
{
    public string id;
    public string name;
    public string spriteResourceName = string.Empty;
    /// <summary>
    /// Each colour channel starts at 255 unless the script sets it.
    /// </summary>
    public int color_r = 255;
    public int color_g = 255;
    public int color_b = 255;
    public StoryScriptDirectionEnum direction;
}

public class StoryScriptCommand_bgm: StoryScriptCommandData
{
    public string src;
}

public class StoryScriptCommand_sound: StoryScriptCommandData
{
    public string src;
}

public class StoryScriptCommand_camera_filter: StoryScriptCommandData
{
    public StoryScriptCameraFilter filter;
}
public class StoryScriptCommand_add_filter_default: StoryScriptCommandData
{
    public StoryScriptCameraFilter filter;
    public StoryFilterParameter param;
}
public class StoryScriptCommand_remove_filter : StoryScriptCommandData
{
    public StoryScriptCameraFilter filter;
}

public class StoryScriptCommand_background : StoryScriptCommandData
{
    public string src;
    /// <summary>
    /// The background and cg commands share the same src, fade effect and vertical position fields.
    /// </summary>
    public StoryCGFadeEffect effect;
    public float posY;
}
/// <summary>
/// Holds only time and posY, with no src or effect, unlike the background command.
/// </summary>
public class StoryScriptCommand_move_background : StoryScriptCommandData
{
    public float time;
    public float posY;
}

public class StoryScriptCommand_cg : StoryScriptCommandData
{
    public string src;
    public StoryCGFadeEffect effect;
    public float posY;
}
public class StoryScriptCommand_remove_cg : StoryScriptCommandData
{
    public StoryCGFadeEffect effect;
}

/// <summary>
/// Has no fields, so this command carries nothing beyond its type.
/// </summary>
public class StoryScriptCommand_move_cg : StoryScriptCommandData
{

}
