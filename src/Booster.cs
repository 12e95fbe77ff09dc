/*
 * A serializable pair of a booster kind and its amount.
 */
using System;

[Serializable]
public class Booster
{
    public BoosterType type;
    public int amount;

    public Booster(BoosterType type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }
}
