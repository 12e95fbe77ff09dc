using System;
using System.Collections.Generic;

/// <summary>
/// The player's current campaign as stored in the CURRENT_CAMPAIGN user data.
/// </summary>
[Serializable]
public class CampaignObject
{
    public int length;
    public int currProgress;
    public string opponent;
    public List<int> stars;
}
