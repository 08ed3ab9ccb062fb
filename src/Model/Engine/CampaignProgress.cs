/*
 * Tracks which of 12 campaign stages are open, starting with only stage 0. Unlocking a stage also
 * unlocks every earlier one, and Merge adds another record's unlocked stages to this one.
 */
namespace Selnozo.Source.Model.Engine;

public class CampaignProgress
{
    private const int CampaignStages = 12;

    public bool[] UnlockedStages
    {
        get { return this.stagesUnlocked; }
        set { this.stagesUnlocked = value; }
    }

    private bool[] stagesUnlocked = new bool[CampaignStages];

    public CampaignProgress()
    {
        for (var i = 0; i < this.stagesUnlocked.Length; i++)
        {
            this.stagesUnlocked[i] = false;
        }

        this.stagesUnlocked[0] = true;
    }

    public void Merge(CampaignProgress progressToMerge)
    {
        for (var i = 0; i < progressToMerge.stagesUnlocked.Length; i++)
        {
            if (progressToMerge.stagesUnlocked[i])
            {
                this.UnlockStage(i);
            }
        }
    }

    public void UnlockStage(int stage)
    {
        // E.g. UnlockStage(3) sets indices 0 to 3; a stage outside the array throws
        // IndexOutOfRangeException.
        for (var i = 0; i <= stage; i++)
        {
            this.stagesUnlocked[i] = true;
        }
    }

    public bool IsStageUnlocked(int stage)
    {
        return this.stagesUnlocked[stage];
    }
}
