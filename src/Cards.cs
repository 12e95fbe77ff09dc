/*
 * Defines the rule effects a card can carry, and each subclass sets its FunctionType in its
 * constructor. SumFunctions merges another effect of the same subclass into this one: Draw and
 * SkipTurn add their counts, DemandRank and DemandSuit take the other's demanded value, and
 * WildCard, Reverse and DontOverlain ignore it. ReduceLife counts LifeTime down for the demand,
 * wild and reverse effects. Draw, SkipTurn and DontOverlain start at -1 and keep that value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

[Serializable]
public abstract class CardFunction
{
    /// <summary>
    /// ReduceLife and SumFunctions read and change this value. -1 is set by the constructors whose
    /// ReduceLife does nothing.
    /// </summary>
    public int LifeTime { get; set; }
    public FunctionType FunctionType { get; protected set; }

    public abstract void ReduceLife();

    /// <summary>
    /// The implementations that cast the argument to their own type throw InvalidCastException when
    /// given a different subclass.
    /// </summary>
    public abstract void SumFunctions(CardFunction function);
}

[Serializable]
public class Draw : CardFunction
{
    public Draw(int howManyCards)
    {
        FunctionType = FunctionType.Draw;
        HowManyCards = howManyCards;
        this.LifeTime = -1;
    }

    public int HowManyCards { get; set; }

    public override void SumFunctions(CardFunction function)
    {
        Debug.Log("SumFunctions: " + HowManyCards + "/" + ((Draw)function).HowManyCards);
        var other = (Draw)function;

        // Example: Draw(2) merged with Draw(3) leaves HowManyCards at 5, with LifeTime copied from
        // the other.
        this.HowManyCards += other.HowManyCards;
        this.LifeTime = function.LifeTime;
    }

    public override void ReduceLife()
    {
        
    }

    public override string ToString()
    {
        return "Draw";
    }
}

[Serializable]
public class SkipTurn : CardFunction
{
    public SkipTurn(int howManyTurns)
    {
        FunctionType = FunctionType.SkipTurn;
        HowManyTurns = howManyTurns;
        this.LifeTime = -1;
    }

    public int HowManyTurns { get; set; }

    public override void SumFunctions(CardFunction function)
    {
        var other = (SkipTurn)function;

        // Counts add the same way as in Draw, so 1 + 1 gives 2 turns.
        this.HowManyTurns += other.HowManyTurns;
        this.LifeTime = function.LifeTime;
    }

    public override void ReduceLife()
    {
        
    }

    public override string ToString()
    {
        return "SkipTurn";
    }
}

[Serializable]
public class DemandRank : CardFunction
{
    public DemandRank(Rank rank, int lifeTime)
    {
        FunctionType = FunctionType.DemandRank;
        this.Rank = rank;
        this.LifeTime = lifeTime;
    }

    /// <summary>
    /// Leaves Rank at its default enum value and LifeTime at 0 until they are set.
    /// </summary>
    public DemandRank() { FunctionType = FunctionType.DemandRank; }

    public Rank Rank { get; set; }

    public override void SumFunctions(CardFunction function)
    {
        var other = (DemandRank)function;

        // The newer demand and its lifetime replace the old ones rather than adding to them.
        this.Rank = other.Rank;
        this.LifeTime = function.LifeTime;
    }

    public override void ReduceLife()
    {
        LifeTime--;
    }

    public override string ToString()
    {
        return "DemandRank";
    }
}

[Serializable]
public class DemandSuit : CardFunction
{
    public DemandSuit(Suit suit, int lifeTime)
    {
        FunctionType = FunctionType.DemandSuit;
        this.Suit = suit;
        this.LifeTime = lifeTime;
    }

    public DemandSuit() { FunctionType = FunctionType.DemandSuit; }

    public Suit Suit { get; set; }

    public override void SumFunctions(CardFunction function)
    {
        var other = (DemandSuit)function;

        this.Suit = other.Suit;
        this.LifeTime = function.LifeTime;
    }

    public override void ReduceLife()
    {
        // Each call lowers LifeTime by one, so a demand made with lifetime 2 reaches 0 after two
        // calls.
        LifeTime--;
    }

    public override string ToString()
    {
        return "DemandSuit";
    }
}

[Serializable]
public class WildCard : CardFunction
{
    public WildCard(int lifeTime)
    {
        this.LifeTime = lifeTime;
        FunctionType = FunctionType.WildCard;
    }

    public override void SumFunctions(CardFunction function)
    {

    }

    public override void ReduceLife()
    {
        LifeTime--;
    }

    public override string ToString()
    {
        return "EveryCard";
    }
}

[Serializable]
public class Reverse : CardFunction
{
    public Reverse(int lifeTime)
    {
        this.LifeTime = lifeTime;
        FunctionType = FunctionType.Reverse;
    }

    public override void SumFunctions(CardFunction function)
    {
        
    }

    public override void ReduceLife()
    {
        LifeTime--;
    }

    public override string ToString()
    {
        return "Reverse";
    }
}

[Serializable]
public class DontOverlain : CardFunction
{
    public DontOverlain()
    {
        FunctionType = FunctionType.DontOverlain;
        LifeTime = -1;
    }



    public override void SumFunctions(CardFunction function)
    {

    }

    public override void ReduceLife()
    {
        
    }

    public override string ToString()
    {
        return "DontOverlain";
    }
}
