using System;
using System.Collections.Generic;

// The player's current campaign as stored in the CURRENT_CAMPAIGN user data.
[Serializable]
public class CampaignObject
{
    public int length;
    public int currProgress;
    public string opponent;
    public List<int> stars;
}
