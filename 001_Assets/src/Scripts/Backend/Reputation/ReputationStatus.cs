/// <summary>
/// Three reputation tiers, from POOR at zero through NEUTRAL to EXCEPTIONAL.
/// </summary>
public enum ReputationStatus { POOR = 0, NEUTRAL, EXCEPTIONAL }
