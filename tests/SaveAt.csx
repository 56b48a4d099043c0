// Moves a save written by the game (GlobalGameManager.SaveData) to a later day or mission state, through the
// game's own save reader and writer, so that a run's ContinueButton starts there (README, Commands).
// Run from stubs/Player/bin/Debug/net48: GAME_RUN_DIR=DIR DAY=20 [OPEN=YESOD:1,HOD:1] [FINISHED=1,2] [IN_PROGRESS=3] [CLEARED=10,11] [MONEY=5]
//   [CREATURES=100038:Malkut-isolate-1-0,...] [STATS=45,45,65,40]
//   csharp -r:Assembly-CSharp.dll -r:UnityEngine.dll ../../../../../tests/SaveAt.csx
System.Func<string, string> Setting = name => System.Environment.GetEnvironmentVariable(name) ?? "";
var file = Setting("GAME_RUN_DIR") + "/Persistent/saveData.dat";
var save = SaveUtil.ReadSerializableFile(file);
var player = (Dictionary<string, object>)save["player"];
var missions = (Dictionary<string, object>)save["missions"];
if (Setting("DAY") != "") player["day"] = int.Parse(Setting("DAY"));
foreach (var area in Setting("OPEN").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
    ((Dictionary<string, int>)player["openedAreas"])[area.Split(':')[0]] = int.Parse(area.Split(':')[1]);
foreach (var id in Setting("FINISHED").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
    ((Dictionary<int, bool>)missions["finished"])[int.Parse(id)] = true;
if (Setting("IN_PROGRESS") != "")
    missions["inProgress"] = new List<int>(System.Array.ConvertAll<string, int>(Setting("IN_PROGRESS").Split(','), int.Parse));
if (!save.ContainsKey("bossClear")) save["bossClear"] = new bool[15];   // CLEARED: the core suppressions cleared (SefiraBossManager.ClearState)
foreach (var slot in Setting("CLEARED").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
    ((bool[])save["bossClear"])[int.Parse(slot)] = true;
if (Setting("MONEY") != "") ((Dictionary<string, object>)save["money"])["money"] = int.Parse(Setting("MONEY"));
if (Setting("CREATURES") != "")     // the day's creatures as CreatureManager.GetSaveData holds them: id:room
    ((Dictionary<string, object>)save["creatures"])["creatures"] = Setting("CREATURES").Split(',').Select(c => new Dictionary<string, object> {
        ["metadataId"] = long.Parse(c.Split(':')[0]), ["room"] = c.Split(':')[1] }).ToList();
if (Setting("STATS") != "")     // the first agent's stats as a played game grows them: R, W, B, P (AgentModel.GetSaveData)
{
    var agent = ((List<Dictionary<string, object>>)((Dictionary<string, object>)save["agents"])["agents"])[0];
    var stats = Setting("STATS").Split(',');
    for (int i = 0; i < 4; i++) agent[new[] { "hp", "mental", "work", "battle" }[i]] = int.Parse(stats[i]);
}
SaveUtil.WriteSerializableFile(file, save);
System.Console.WriteLine("[Save] " + file + ": day " + player["day"]);
