/*
 * Drives one player's hero and costume picker in the hub. Start builds a grid with one column per
 * loaded hero and five costume rows, filling each slot with its hero, costume, lock state, rank
 * and experience from the current save. The Next/Previous methods move a cursor with wraparound
 * and call UpdateSelection, which redraws the selected slot, its neighbours and the rank bar.
 * Select copies the chosen hero and costume into Globals for this player and closes the picker,
 * unless the slot is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Random = UnityEngine.Random;

public class script_hub_heroSelect : MonoBehaviour
{

    private Globals global;

    /// <summary>
    /// Index into the per-player arrays on Globals that this picker reads and writes.
    /// </summary>
    [SerializeField] private int playerID;



    [SerializeField] private Image img_selectedHero;
    [SerializeField] private Image img_nextHero;
    [SerializeField] private Image img_previousHero;
    [SerializeField] private Image img_nextCostume;
    [SerializeField] private Image img_previousCostume;
    [SerializeField] private Image img_previousCostumeHero;
    [SerializeField] private Image img_nextCostumeHero;
    [SerializeField] private Image img_selectedCostume;
    [SerializeField] private Image img_lockedImage;
    [SerializeField] private Image img_rankProgressBar;

    [SerializeField] private TextMeshProUGUI text_heroName;
    [SerializeField] private TextMeshProUGUI text_costumeName;
    [SerializeField] private TextMeshProUGUI text_rank;
    [SerializeField] private TextMeshProUGUI text_rankNumbers;

    [SerializeField] private Slider slider_rankProgress;

    Color color_black = new Color(0f, 0f, 0f, 1f);
    Color color_white = new Color(1f, 1f, 1f, 1f);
    Color color_gray = new Color(0.4f, 0.4f, 0.4f, 1f);


    /// <summary>
    /// Indexed [hero, costume]; column x is a hero's heroID, and row 0 is the default costume while
    /// rows 1 to 4 come from that hero's own costume list.
    /// </summary>
    HeroSelectSlot[,] heroSelectMap;



    /// <summary>
    /// Stored as floats and cast to int when indexing heroSelectMap.
    /// </summary>
    Vector2 cursorPosition = new Vector2(0, 0);
    HeroSelectSlot selectedHero;

    /// <summary>
    /// rankTargetValue is the bar fill worked out in UpdateSelection; rankValue is the value the
    /// slider currently shows and eases toward the target.
    /// </summary>
    float rankTargetValue;
    float rankValue;



    void Start()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();

        HeroType[] classesLoaded = Resources.LoadAll<HeroType>("Heroes");
        CostumeType[] costumesLoaded = Resources.LoadAll<CostumeType>("Costumes");

        GameSave save = global.saveManager.CurrentSave();


        int amountOfHeroes = classesLoaded.Length;
        // The row count is fixed at five, so each hero must list at least four costumes for the
        // j-1 lookup below.
        int amountOfCostumes = 5;


        heroSelectMap = new HeroSelectSlot[amountOfHeroes, amountOfCostumes];

        
        for (int x = 0; x < amountOfHeroes; x++)
        {
            for (int y = 0; y < amountOfCostumes; y++)
            {
                heroSelectMap[x, y] = new HeroSelectSlot();
                
            }

        }



        // Slots are written at heroSelectMap[heroId, ...], so the heroIDs must be distinct and run
        // from 0 to the number of loaded heroes minus one; a gap leaves a slot with no hero and an
        // ID that is too large throws.
        foreach (HeroType item in classesLoaded)
        {
            int heroId = item.heroID;
            bool heroIsUnlocked = save.heroList[heroId];


            
            for (int j = 0; j < amountOfCostumes; j++)
            {
                //Hero and Character
                heroSelectMap[heroId, j].hero = item;

                if(heroIsUnlocked == false)
                {
                    heroSelectMap[heroId, j].locked = true;
                    // A locked hero marks every slot in its column as locked, so Select refuses it
                    // whichever costume is chosen; heroLocked alone separates this from a locked
                    // costume.
                    heroSelectMap[heroId, j].heroLocked = true;
                }
                // Rank and experience belong to the hero, so all five costume slots of a column
                // carry the same values.
                heroSelectMap[heroId, j].rank = save.heroRank[heroId];
                heroSelectMap[heroId, j].experience = save.heroExperience[heroId];

                if (j == 0)
                {
                    //Default Costume
                    heroSelectMap[heroId, j].costume = costumesLoaded[0];
                }
                else
                {
                    //Costume, find in list
                    CostumeType costume = FindCostumeByID(costumesLoaded, item.costumes[j-1].costumeID);
                    // FindCostumeByID falls back to the first loaded costume when no ID matches,
                    // so a missing costume shows as the default instead of failing here.
                    heroSelectMap[heroId, j].costume = costume;

                    // A costume missing from the save locks only this slot; the hero's other
                    // costumes remain selectable.
                    if (save.costumeList[costume.costumeID] == false)
                    {
                        heroSelectMap[heroId, j].locked = true;
                    }
                }
            }

            
        }

        

        // The cursor starts at (0, 0), matching this slot.
        selectedHero = heroSelectMap[0, 0];
    }

    public void NextCostume()
    {
        cursorPosition.y++;
        if (cursorPosition.y >= heroSelectMap.GetLength(1)) cursorPosition.y = 0;

        UpdateSelection();
    }

    public void PreviousCostume()
    {
        cursorPosition.y--;
        if (cursorPosition.y < 0) cursorPosition.y = heroSelectMap.GetLength(1) - 1;

        UpdateSelection();
    }

    /// <summary>
    /// Changing hero resets the costume row to 0, so moving between heroes always lands on the
    /// default costume.
    /// </summary>
    public void NextHero()
    {
        cursorPosition.x++;
        cursorPosition.y = 0;
        if (cursorPosition.x >= heroSelectMap.GetLength(0)) cursorPosition.x = 0;

        UpdateSelection();
    }

    public void PreviousHero()
    {
        cursorPosition.x--;
        cursorPosition.y = 0;
        if (cursorPosition.x < 0) cursorPosition.x = heroSelectMap.GetLength(0) - 1;

        UpdateSelection();
    }

    public void Select()
    {
        // locked is set for both a locked hero and a locked costume, so one check covers both.
        if (selectedHero.locked) return;

        // The choice is written both to Globals' own per-player arrays and to its playerAssignment
        // record.
        global.player_hero[playerID] = selectedHero.hero;
        global.player_costume[playerID] = selectedHero.costume;
        global.playerAssignment.playerHero[playerID] = selectedHero.hero;
        global.playerAssignment.playerCostume[playerID] = selectedHero.costume;

        // Clearing this flag closes this player's picker.
        global.hub_heroSelectOpen[playerID] = false;
    }

    public void UpdateSelection()
    {
        // Each neighbour index wraps at the grid edges; with three heroes and the cursor at x = 2,
        // the next hero is column 0 and the previous one is column 1.
        selectedHero = heroSelectMap[(int)cursorPosition.x, (int)cursorPosition.y];
        float nextHero = cursorPosition.x + 1;
        if (nextHero >= heroSelectMap.GetLength(0)) nextHero = 0;
        HeroSelectSlot nextHeroSlot = heroSelectMap[(int)nextHero, 0];


        float previousHero = cursorPosition.x - 1;
        if (previousHero < 0) previousHero = heroSelectMap.GetLength(0) - 1;
        HeroSelectSlot previousHeroSlot = heroSelectMap[(int)previousHero, 0];


        float nextCostume = cursorPosition.y + 1;
        // Costume neighbours wrap at the fixed count of five rows: row 4's next is 0, and row 0's
        // previous is 4.
        if (nextCostume >= 5) nextCostume = 0;
        HeroSelectSlot nextCostumeHero = heroSelectMap[(int)cursorPosition.x, (int)nextCostume];
        


        float previousCostume = cursorPosition.y - 1;
        if (previousCostume < 0) previousCostume = 4;
        HeroSelectSlot previousCostumeHero = heroSelectMap[(int)cursorPosition.x, (int)previousCostume];

        

        //CURRENT SELECTION UI
        img_selectedHero.sprite = selectedHero.hero.heroSprite;
        img_selectedCostume.sprite = selectedHero.costume.sprite;
        img_lockedImage.enabled = selectedHero.locked;
        // Locked slots are tinted black and unlocked ones white, which leaves the sprite with its
        // own colours.
        img_selectedHero.color = selectedHero.locked ? color_black : color_white;
        img_selectedCostume.color = selectedHero.locked ? color_black : color_white;

        ////// NEXT HERO UI
        img_nextHero.sprite = nextHeroSlot.hero.heroSprite;
        img_nextHero.color = nextHeroSlot.locked ? color_black : color_white;

        img_nextCostume.sprite = nextHeroSlot.costume.sprite;
        img_nextCostume.color = nextHeroSlot.locked ? color_black : color_white;

        ////// PREVIOUS HERO UI
        img_previousHero.sprite = previousHeroSlot.hero.heroSprite;
        img_previousHero.color = previousHeroSlot.locked ? color_black : color_white;

        img_previousCostume.sprite = previousHeroSlot.costume.sprite;
        img_previousCostume.color = previousHeroSlot.locked ? color_black : color_white;

        ////// NEXT COSTUME UI
        img_nextCostumeHero.sprite = nextCostumeHero.hero.heroSprite;
        img_nextCostumeHero.color = nextCostumeHero.locked ? color_black : color_white;

        // These run after the next-hero assignments above, so img_nextCostume and
        // img_previousCostume end up showing the current hero's neighbouring costumes.
        img_nextCostume.sprite = nextCostumeHero.costume.sprite;
        img_nextCostume.color = nextCostumeHero.locked ? color_black : color_white;

        ////// PREVIOUS COSTUME UI
        img_previousCostumeHero.sprite = previousCostumeHero.hero.heroSprite;
        img_previousCostumeHero.color = previousCostumeHero.locked ? color_black : color_white;

        img_previousCostume.sprite = previousCostumeHero.costume.sprite;
        img_previousCostume.color = previousCostumeHero.locked ? color_black : color_white;

        /////// WORDS FOR HERO
        text_heroName.text = selectedHero.heroLocked ? "LOCKED" : selectedHero.hero.name;
        text_costumeName.text = selectedHero.locked ? "LOCKED" : selectedHero.costume.costumeName;

        ////// RANK UI
        text_rank.text = selectedHero.heroLocked ? "Hero Locked"  : GetRank(selectedHero.rank);

        // RANK PROGRESS BAR
        float barValue, requirement, maxRequirement, xpProgress;
        // Both indices are clamped to 0..4, so rank 1 measures from LevelUpRequirements[0] to [1],
        // and rank 5 gets the same index twice.
        int rankIndex = Mathf.Clamp(selectedHero.rank - 1, 0, 4);
        requirement = State.LevelUpRequirements[rankIndex];

        int nextRankIndex = Mathf.Clamp(selectedHero.rank, 0, 4);
        maxRequirement = State.LevelUpRequirements[nextRankIndex] - State.LevelUpRequirements[rankIndex];

        // For example, with requirements of 100 and 250 and 175 experience, progress is 75 of 150
        // and the bar fill is 0.5.
        xpProgress = selectedHero.experience - requirement;

        barValue = xpProgress / maxRequirement;

        // At rank 5 both indices are 4, which makes maxRequirement zero; the bar is forced full
        // instead.
        if (selectedHero.rank == 5)
        {
            barValue = 1f; xpProgress = 1f; maxRequirement = 1f;
        }

        // The numbers are left empty at rank 5 or above; below that they show progress over the
        // span in the rank's colour.
        text_rankNumbers.text = selectedHero.rank >= 5 ? "" : string.Format("<color={0}>{1}/{2}</color>", State.RankColorsHex[selectedHero.rank-1], (int)xpProgress, (int)maxRequirement);



        img_rankProgressBar.color = State.RankColors[selectedHero.rank-1];
        // The slider does not jump to the target value; UpdateRankBar starts easing it there.
        rankTargetValue = barValue;
        UpdateRankBar();
    }

    void UpdateRankBar()
    {
        // Each call closes 5 × deltaTime of the remaining gap, about a twelfth per call at 60
        // frames per second.
        rankValue = Mathf.Lerp(rankValue, rankTargetValue, 5f * Time.deltaTime);
        slider_rankProgress.value = rankValue;

        // Invoke with no delay schedules the method again, so the easing goes on across later
        // calls until the slider is within 0.01 of the target.
        if (Mathf.Abs(rankTargetValue - rankValue) > 0.01f) Invoke("UpdateRankBar", 0f);
    }

    /// <summary>
    /// Returns a colour-tagged label for ranks 1 to 5 and an empty string for any other value.
    /// </summary>
    string GetRank(int rank)
    {
        string outcome = "";
        switch (rank)
        {
            case 1:
                outcome = "<color="+State.RankColorsHex[rank-1]+">Rank I</color>";
                break;
            case 2:
                outcome = "<color=" + State.RankColorsHex[rank-1] + ">Rank II</color>";
                break;
            case 3:
                outcome = "<color=" + State.RankColorsHex[rank-1] + ">Rank III</color>";
                break;
            case 4:
                outcome = "<color=" + State.RankColorsHex[rank-1] + ">Rank IV</color>";
                break;
            case 5:
                outcome = "<color=" + State.RankColorsHex[rank-1] + ">MAX RANK</color>";
                break;
        }

        return outcome;
    }

    CostumeType FindCostumeByID(CostumeType[] costumeList, int id)
    {
        foreach (var item in costumeList)
        {
            if(item.costumeID == id)
            {
                return item;
            }
        }

        // No match returns the first costume in the list, which Start also uses as every hero's
        // default.
        return costumeList[0];
    }

    /// <summary>
    /// One grid cell pairing a hero with a costume and the save data that decides how it is drawn
    /// and whether it can be picked.
    /// </summary>
    class HeroSelectSlot
    {
        public CostumeType costume;
        public HeroType hero;
        public bool locked;
        public bool heroLocked;
        public int rank;
        public int experience;
    }
}
