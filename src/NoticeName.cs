/// <summary>
/// Names of the notices sent through Notice; each value is its own name.
/// </summary>
public static class NoticeName
{
    /// <summary>
    /// Notice keys its tables by these strings with the dictionary's default ordinal comparison. A
    /// notice therefore reaches a subscriber only when the sender and the subscriber pass exactly
    /// the same characters, case included. Using these constants on both sides keeps them matched.
    /// </summary>
    public const string AddExternalWorker = "AddExternalWorker";
    public const string AddNarrationLog = "AddNarrationLog";
    public const string AddRabbit = "AddRabbit";
    public const string ChangeKetherImage = "ChangeKetherImage";
    public const string ClearAgent = "ClearAgent";
    public const string ClearRabbit = "ClearRabbit";
    public const string CreatureSuppressCancel = "CreatureSuppressCancel";
    /// <summary>
    /// To Notice this is an ordinary key like the rest. When it is sent, each IObserver subscribed
    /// to it gets OnNotice in subscription order, and then the delegate receivers run.
    /// </summary>
    public const string FixedUpdate = "FixedUpdate";
    public const string HorrorDamage = "HorrorDamage";
    public const string InitAgent = "InitAgent";
    public const string KetherConversation = "KetherConversation";
    /// <summary>
    /// Its value matches the identifier exactly. Code that sends or observes this notice by a
    /// literal string must use the same spelling, or Send finds no subscriber and delivers nothing.
    /// </summary>
    public const string LanaguageChange = "LanaguageChange";
    public const string MakeEquipment = "MakeEquipment";
    public const string OnAgentDead = "OnAgentDead";
    public const string OnAgentHairChanged = "OnAgentHairChanged";
    public const string OnAgentMoveCommand = "OnAgentMoveCommand";
    public const string OnAgentPanic = "OnAgentPanic";
    public const string OnAgentPanicReturn = "OnAgentPanicReturn";
    public const string OnChangeCameraSize = "OnChangeCameraSize";
    public const string OnChangeInventoryTap = "OnChangeInventoryTap";
    public const string OnClickNextDayAcceptInResult = "OnClickNextDayAcceptInResult";
    public const string OnClickRecallButton = "OnClickRecallButton";
    public const string OnClickStartGame = "OnClickStartGame";
    public const string OnCommandSuppress = "OnCommandSuppress";
    public const string OnCreatureSuppressed = "OnCreatureSuppressed";
    public const string OnDragStart = "OnDragStart";
    public const string OnEmergencyLevelChanged = "OnEmergencyLevelChanged";
    public const string OnEscape = "OnEscape";
    public const string OnEventTimeReached = "OnEventTimeReached";
    public const string OnFailStage = "OnFailStage";
    public const string OnInitGameManager = "OnInitGameManager";
    public const string OnInventoryAgentChanged = "OnInventoryAgentChanged";
    public const string OnLateUpdateCamera = "OnLateUpdateCamera";
    public const string OnLoadingEnd = "OnLoadingEnd";
    public const string OnMaxObserveSuccess = "OnMaxObserveSuccess";
    public const string OnOfficerDie = "OnOfficerDie";
    public const string OnOfficerPanic = "OnOfficerPanic";
    public const string OnOrdealActivated = "OnOrdealActivated";
    public const string OnProcessWorkTick = "OnProcessWorkTick";
    public const string OnQliphothOverloadLevelChanged = "OnQliphothOverloadLevelChanged";
    public const string OnReleaseGameManager = "OnReleaseGameManager";
    public const string OnReleaseWork = "OnReleaseWork";
    public const string OnResearchEnd = "OnResearchEnd";
    public const string OnResearchPanelDropped = "OnResearchPanelDropped";
    public const string OnStageStart = "OnStageStart";
    public const string OnTutorialCreatureArrived = "OnTutorialCreatureArrived";
    public const string OnWorkCoolTimeEnd = "OnWorkCoolTimeEnd";
    public const string OnWorkStart = "OnWorkStart";
    public const string OnWorkerReinforcementAccepted = "OnWorkerReinforcementAccepted";
    public const string PassageBlackOut = "PassageBlackOut";
    /// <summary>
    /// Being const, each value is copied into calling code at compile time. Editing a value
    /// therefore needs every assembly that uses it rebuilt, or its senders and observers stop
    /// agreeing.
    /// </summary>
    public const string PassageWhitle = "PassageWhitle";
    public const string RabbitCaptainConversation = "RabbitCaptainConversation";
    public const string RemoveAgent = "RemoveAgent";
    public const string RemoveExternalWorker = "RemoveExternalWorker";
    public const string RemoveRabbit = "RemoveRabbit";
    public const string TurnOffUI = "TurnOffUI";
    public const string TurnOnUI = "TurnOnUI";
    public const string UnconWorkerDead = "UnconWorkerDead";
    public const string UnmuteSefiraConversation = "UnmuteSefiraConversation";
    /// <summary>
    /// Sending a name with no subscribers does nothing: Send finds neither a list nor a dictionary
    /// for it and returns.
    /// </summary>
    public const string Update = "Update";
    public const string WorkerAttackEnd = "WorkerAttackEnd";
}
