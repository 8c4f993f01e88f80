/// <summary>
/// Match presets; stored as int in PlayerPrefs and room properties, so the order is fixed.
/// </summary>
public enum GameMode {
    CLASSIC,
    CLASSIC_OFFLAIN,
    DEATHMATCH,
    SURVIVE,
    CUSTOM
}

public enum ServerMode {
    OFFLAIN,
    RANDOM,
    CUSTOM_CREATE,
    CUSTOM_SEARCH
}

public enum CURRENCY {
    COINS,
    CASH,
    EXP
}

/// <summary>
/// Hood finish; stored as int per car, and random cars pick from these three.
/// </summary>
public enum CAR_PARTS_STYLE {
    MAIN_COLOR,
    CUSTOM_COLOR,
    CARBON_GLOSSY
}

public enum RewardDailyType {
    MONEY,
    CAR
}

public enum RewardDailyState {
    CLAIM,
    TIMER,
    LOCKED,
    RECEIVED
}

public enum RewardRegularType {
    TIME,
    AD,
    VIDEOAD
}

public enum RewardRegularState {
    CLAIM,
    TIMER,
    LOADING
}

/// <summary>
/// How far a player's car has been set up on this client.
/// </summary>
public enum SyncStatus {
    NONE,
    LOADED,
    READY
}
