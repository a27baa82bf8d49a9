/*
 * Builds the level tables at startup and turns a level number into a layout. Awake starts
 * GenerateSpins, which fills GD.Bracket_level_spins with every string of 1s and 2s of length 1 to
 * 5, one length every 1.2 s. It then calls initializeLevelBracket to fill
 * GD.Layer_levelBracket_Dic and GD.Spin_Dic and hide the loading screen. GenerateLevels needs
 * those dictionaries for levels above 8: it picks each level's layer count, per-layer knife counts
 * and spin pattern, then pushes them into GD and GameController through setLevels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager _instance;

    public List<Levels> _levels = new List<Levels>();
    public Dictionary<int,Levels> _LevelDic = new Dictionary<int, Levels> ();
   



    /// <summary>
    /// Record of a generated level. Count is a new array of length layers filled by Array.Copy, so
    /// cnt must not be longer than layers or the copy throws.
    /// </summary>
    public class Levels
    {
        public int Phase;
        public int Level_no;
        public int layers;
        public int[] Count;
        public int coins;
        public bool availabeKnifes;
        public bool countReset;
        public int spintype;
        public Levels(int _phase, int Lv_no, int lay, int[] cnt   ,int coin, bool availablesKnies, bool _countReset, int _spintype)
        {
            Phase = _phase;
            Level_no = Lv_no;
            this.layers = lay;
            coins = coin;
            availabeKnifes = availablesKnies;
            countReset = _countReset;
            Count = new int[layers];
            spintype = _spintype;
            Array.Copy(cnt, Count, cnt.Length);



        }
    }

    private void Awake()
    {
        _instance = this;
        StartCoroutine(GenerateSpins());



    }
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("started");
    }
    ICollection<string> result;
    /// <summary>
    /// Layer n gets Gen_SpinComb(n) bracket ends spaced LayerLimits[n-1] apart. With limits
    /// {8,14,20,26,32} this gives layer 1 {8}, layer 2 22 to 64, layer 3 84 to 224, layer 4 250 to
    /// 640 and layer 5 672 to 1152, the same ranges LayerGenerator uses. Dictionary.Add throws on
    /// an existing key, so this can run only once per run of the app.
    /// </summary>
    public void initializeLevelBracket()
    {
        

        for (int i = 0;i < GD.Total_Layers; i++)
        {
            int bracketCount = Gen_SpinComb(i + 1);
            int[] Bracket = new int[bracketCount];
            for (int j=0; j < Bracket.Length;j++)
            {
                if(j == 0&& i > 0)
                {
                    // The layer starts after the previous layer's last bracket: for layer 2,
                    // 8 + 14 = 22 as the first bracket value.
                    Bracket[j] = GD.Layer_levelBracket_Dic[i].Last() + GD.LayerLimits[i];
                }
                if(j==0&&i==0)
                {
                    Bracket[j] = GD.LayerLimits[i];
                }
                if(j > 0)
                {
                    Bracket[j] = Bracket[j - 1] + GD.LayerLimits[i];
                }
            }
            GD.Layer_levelBracket_Dic.Add(i+1,Bracket);
            Debug.Log("Layer added = " + (i+1));
            foreach(int k in Bracket)
            {
                Debug.Log("Layer " + (i+1) + " = " + k);
            }
            // Spin_Dic is keyed from 0, while Bracket_level_spins is keyed from 1.
            GD.Spin_Dic.Add(i, GD.Bracket_level_spins[i + 1]);
        }
        GameController._instance.LoadingScreen.SetActive(false);
        GameController._instance.LoadingTextAnimationStop();
        GameController._instance._OpeningSound.Play();
    }



    /// <summary>
    /// Returns 2^layer with two exceptions: layer 1 gives 1 instead of 2, and results above 16 are
    /// capped. Layers 1 to 5 therefore give 1, 4, 8, 16 and 16.
    /// </summary>
    public int Gen_SpinComb(int layer) //Generates Spre spin count 
    {
        float res = Mathf.Pow(2,layer);
        if(res==2)
        {
            res = 1;
        }
        if(res > 16)
        {
            res = 16;
        }

        return (int)res;
        
    }
    /// <summary>
    /// Lengths 1 to 5 drawn from the digits 1111122222 give 2, 4, 8, 16 and 32 distinct values (1,
    /// 2; 11, 12, 21, 22; and so on). They come out in ascending order because each string is built
    /// digit by digit, trying 1s before 2s.
    /// </summary>
    IEnumerator GenerateSpins()
    {
        int i = 0;
        while(i < GD.Total_Layers)
        {
            
            ICollection<int> res = GetAllPermutations(1111122222, (i + 1));
            // The wait spreads the work over frames; brackets exist only after about 5 × 1.2 = 6
            // seconds.
            yield return new WaitForSeconds(1.2f);
            GD.Bracket_level_spins.Add(i + 1, res.ToArray());
            i++;
        }
        initializeLevelBracket();

        
       
    }
    public void GenerateLevels( int ph,int lev)
    {
        GD.bonusLevel = checkBonusLevel(lev);
        if (GD.bonusLevel)
        {
            GameController._instance.invokeBonusTimer();
        }
        int lay = LayerGenerator(lev);
        int[] num = countGenerater(lay,lev);
        var reset = checkResetCount(lev);
        var spintype = spinGenerator(lev,lay);

        // A level already in _levels is not added again, but GD and the UI are still updated
        // below.
        if(!_levels.Exists(l => l.Level_no == lev))
        _levels.Add(new Levels(ph, lev, lay, num, GD.score, false, reset,spintype));
        setLevels(lev, lay, num);
        
    }
    /// <summary>
    /// Every fifth level (5, 10, 15, ...) is a bonus level.
    /// </summary>
    public bool checkBonusLevel(int lev)
    {
        bool isBonus = false;
        if (lev % 5 == 0)
        {
            isBonus = true;
        }
        else
        {
            isBonus = false;
        }
        return isBonus;
    }

    /// <summary>
    /// GD.ammo is resized to the layer count and filled from count, and KnifeScript then decrements
    /// it per layer.
    /// </summary>
    public void setLevels (int level,int lay,int[] count)
    {
        GD.Active_Layers = lay;
        Debug.Log("Layers set = "+GD.Active_Layers);
        GD.ammo = new int[GD.Active_Layers];
        Array.Copy(count, GD.ammo, count.Length); 

        GameController._instance.levelSetter();
        GameController._instance.AmmoManager();
        GameController._instance.diamondManager();
        GameController._instance.showDiamond();
        GameController._instance.showLevel();


       
    }
    public void spinDecoder(int layer,int spin)
    {
        if(layer > 1)
        {
        
            var p = spin.ToString().ToCharArray();
        }
    }

    /// <summary>
    /// Computes the knife count for each layer. Layer 1 takes the level number up to 8, then lev -
    /// 8 capped at 8. Layer 2 takes lev - 8 up to level 14. Above that limit, layer i subtracts the
    /// distance from the level to the first bracket end at or above it from its own limit. For
    /// level 40, layer 1 gets 8; layer 2 finds 50 in {22,36,50,64} and gets 14 - 10 = 4.
    /// </summary>
    public int[] countGenerater(int layer, int lev)
    {
        int[] count = new int[layer];
        for (int i = 0; i < layer; i++)
        {
            if (i == 0 && lev <= GD.LayerLimits[i])
            {
                count[i] = lev;
            }
            else if (i == 0 && lev > GD.LayerLimits[i])
            {
                count[i] = lev - GD.LayerLimits[i];
                if (count[i] > GD.LayerLimits[i])
                {
                    count[i] = GD.LayerLimits[i];
                }
            }
            if (i == 1 && lev <= GD.LayerLimits[i])
            {
                count[i] = lev - GD.LayerLimits[i - 1];
            }
            else if (i > 0 && lev > GD.LayerLimits[i])
            {
               var arr = GD.Layer_levelBracket_Dic[i+1];
                Debug.Log("Breacket Length = " + arr.Length);
                for (int k=0;k<arr.Length;k++)
                {
                    Debug.Log("Bracket =" + k + " = " + arr[k]);
                }
                
                
                for (int j = 0; j < arr.Length; j++)
                {
                    if (lev < arr[j])
                    {
                        int dif = arr[j] - lev;
                        count[i] = GD.LayerLimits[i] - dif;
                        break;
                    }
                    if(lev == arr[j])
                    {
                        count[i]= GD.LayerLimits[i] ;
                        break;
                    }
                    // A level past the last bracket end fills the layer completely, and the check
                    // fires on the first pass. For example, layer 2 on level 100 gets 14.
                    if(lev> arr.Last())
                    {
                        count[i] = GD.LayerLimits[i];
                        break;
                    }

                }
            }
            Debug.Log("Count of layer " + (i + 1) + " = " + count[i]);

        }
        return count;
    }

    /// <summary>
    /// Picks one entry of GD.Bracket_level_spins[layer]. Levels below 9 on one layer pick index 0
    /// or 1 at random; otherwise the index is that of the first bracket end at or above the level,
    /// and it stays 0 if none is found. Level 40 on two layers lands on index 2 (end 50), which
    /// gives 21. Layer 5 has 16 brackets but 32 entries, so only its first 16 can be picked.
    /// </summary>
    public  int spinGenerator(int Lev , int layer)
    {
        int typeResult= 0;
        int indexValue = 0;
        if (Lev < 9 && layer == 1 )
        {
            indexValue = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            int[] brac = GD.Layer_levelBracket_Dic[layer];
            for(int i = 0;i< brac.Length;i++)
            {
                if(Lev <= brac[i])
                {
                    indexValue = i;
                    break;
                }
            }

          
        }
        typeResult = GD.Bracket_level_spins[layer][indexValue];
        

        Debug.Log("Spin Types = " + typeResult);
        
        GameController._instance.distributeSpinToLogs(typeResult);
        return typeResult;
    }



    /// <summary>
    /// True on levels 1, 8, 15, 22, and so on: one past each multiple of 7.
    /// </summary>
    public bool checkResetCount(int lev)
    {
        bool _countReset;
        if ((lev - 1) % 7 == 0)
        {
            _countReset = true;
        }
        else
        {
            _countReset = false;
        }
        return _countReset;

    }

   

    /// <summary>
    /// The ranges match the bracket ends built in initializeLevelBracket: up to 8 gives one layer,
    /// 9 to 64 two, 65 to 224 three, 225 to 640 four, and 641 to 1152 five. Levels from 1153 up
    /// return 0.
    /// </summary>
    public int LayerGenerator(int lev)
    {
        int _layer = 0;
       Debug.Log("Got Level =" + lev);
        if (lev < 9)
        {
            _layer = 1;
        }
        else if (lev > 8 && lev < 65)
        {
            _layer = 2;
        }
        else if (lev > 64 && lev < 225)
        {
            _layer = 3;
        }
        else if (lev > 224 && lev < 641)
        {
            _layer = 4;
        }

        else if (lev > 640&& lev<1153)
        {
            _layer = 5;
        }

        return _layer;

    }

    /// <summary>
    /// Uses the shared result field, which is replaced on each call and then filled by
    /// MakePermutations, so two calls must not overlap.
    /// </summary>
    public ICollection<int> GetAllPermutations(int input, int outputLength)
    {
        result = new List<string>();
        MakePermutations(input.ToString().ToCharArray(), string.Empty, outputLength);
        return result.Select(m => int.Parse(m)).ToList();
    }
    /// <summary>
    /// Each step takes one remaining character by position, so a position is used at most once per
    /// string. Identical strings reached through different positions are dropped by the Contains
    /// check: for 1111122222 and length 2, positions 0 to 4 all start 11 or 12.
    /// </summary>
    void MakePermutations(char[] possibleArray, string permutation, int outputLength)
    {
       
        if (permutation.Length < outputLength)
        {
            for (int i = 0; i < possibleArray.Length; i++)
            {
                var tempList = possibleArray.ToList();
                tempList.RemoveAt(i);
                MakePermutations(tempList.ToArray(), string.Concat(permutation, possibleArray[i]), outputLength);
            }
        }
        else
        {
            if (!result.Contains(permutation))
            {
                result.Add(permutation);
            }

        }
    }
}
