/*
 * Keeps the game's tuning values and the list of active power-ups, and exposes each tuning value
 * as its base plus the sum of the active power-ups' modifications. AddPowerUpOfType copies a
 * configured PowerUpBase from PowerUpsTypes at the level read from the save package, replacing any
 * active one of the same type. Update counts the timers down and drops expired power-ups. Callers
 * reach one shared instance through GetInstance, which returns the scene object set in Awake or
 * creates a persistent one. Setters write only the base values, so removing a power-up ends its
 * effect without undoing anything.
 */
using System.Collections.Generic;
using UnityEngine;



public class DataGame : MonoBehaviour
{
	[System.Serializable]
    public enum powerUpType
    {
        PT_TURBO_START,
        PT_TURBO_INVENCIBILITY,
        PT_BULLET_TIME,
        PT_MAGNETISM,
        PT_COINS_5,
        PT_CROSSING_OBSTACLES,
        PT_FIRST_CHARACTER,
        PT_SECOND_CHARACTER,
        PT_PATO,
        PT_ELLY,
        PT_BOTH, 
		PT_TURBO_INVENCIBILITY_TURNCAR
    }
	
	

    /// <summary>
    /// One set of tuning values, used both as the base and as the additive modification that each
    /// power-up applies.
    /// </summary>
    [System.Serializable]
    public class BaseData
    {
        [Header("Juego")]
        [Space(5)]
        public float minSpeed = 45f;
        public Vector3 forceJump;
        public Vector3 forceJumpInRamps;
        public float forceDownImpulse = 1.8f;
        public float speedBackRotationY = 0.4f;
        public float rotationCar = 200f;
        public float frictionSpeed = 18f;
        public float powerSpeed = 5f;
        public float timePowerSpeed = 1f;
        public float timeBackCar = 2f;
        public float timeChangeVelocity = 0.9f;
        public float incrementePoweVelocity = 5f;
        public int nutsValue = 100;
        public int summatoryNutsSpeed = 5;
        public float stickingCarValue = 30f;

        public bool intro;
        
        [Space(10)]
        [Header("Camara")]
        [Space(5)]
        public Vector3 offSet;
        
        public float zoom = -18f;
        public float zoomCharacter_1 = -5f;
        public float zoomCharacter_2 = -10f;
         
        [Space(10)]
        [Header("Power Ups")]
        [Space(5)]
        public float[] bulletTime;

        /// <summary>
        /// The constructor body runs after the field initializers, so new BaseData() ends with
        /// these fields at zero, a modification that adds nothing; stickingCarValue keeps 30 and
        /// the vectors stay zero.
        /// </summary>
        public BaseData(){
            minSpeed = 0f;
            forceDownImpulse = 0f;
            speedBackRotationY = 0f;
            rotationCar = 0f;
            frictionSpeed = 0f;
            powerSpeed = 0f;
            timePowerSpeed = 0f;
            timeBackCar = 0f;
            timeChangeVelocity = 0f;
            incrementePoweVelocity = 0f;
            nutsValue = 0;
            summatoryNutsSpeed = 0;
            zoom = 0f;
            zoomCharacter_1 = 0.0f;
            zoomCharacter_2 = 0.0f;
        }

        /// <summary>
        /// Copies every field; the Vector3 values are copied by value, while bulletTime stays the
        /// same array.
        /// </summary>
        public BaseData(BaseData other){
            minSpeed = other.minSpeed;
            forceJump = other.forceJump;
            forceJumpInRamps = other.forceJumpInRamps;
            forceDownImpulse = other.forceDownImpulse;
            speedBackRotationY = other.speedBackRotationY;
            rotationCar = other.rotationCar;
            frictionSpeed = other.frictionSpeed;
            powerSpeed = other.powerSpeed;
            timePowerSpeed = other.timePowerSpeed;
            timeBackCar = other.timeBackCar;
            timeChangeVelocity = other.timeChangeVelocity;
            incrementePoweVelocity = other.incrementePoweVelocity;
            nutsValue = other.nutsValue;
            summatoryNutsSpeed = other.summatoryNutsSpeed;
            stickingCarValue = other.stickingCarValue;

            offSet = other.offSet;
            zoom = other.zoom;
            zoomCharacter_1 = other.zoomCharacter_1;
            zoomCharacter_2 = other.zoomCharacter_2;

            bulletTime = other.bulletTime;

            intro = other.intro;

        }
    }

    /// <summary>
    /// A configured power-up; the active instances in activePowerUps are copies made from it.
    /// </summary>
    [System.Serializable]
    public class PowerUpBase
    {
        public string Id;
        public powerUpType type;
        /// <summary>
        /// Seconds left while active; -1 marks a power-up that Update never expires, and
        /// AddPowerUpOfType keeps -1 unchanged.
        /// </summary>
        public float timer;

        bool isPowerUpSpawned = false;

        /// <summary>
        /// Indexed by bought level: removeTimer gives the active duration, spawnTimer the spawn
        /// time, and bulletTime the value DataGame.bulletTime returns.
        /// </summary>
        public float[] removeTimer;
        public float[] spawnTimer;
        public float[] spawnPosition;
        public float[] bulletTime;
        public bool isFixedPosition;
        public GameObject prefabObj;

        float currentSpawnTime;
                

        /// <summary>
        /// Added to the base values while a copy is active; each active copy owns its own instance.
        /// </summary>
        [SerializeField]
        public BaseData modifications;

        public PowerUpBase()
        {

        }

        /// <summary>
        /// Copies type, timer, spawn state and the timer arrays, and gives the copy its own
        /// modifications. The arrays are shared with the configured entry, and Id, spawn position,
        /// prefab and current spawn time keep their defaults.
        /// </summary>
        public PowerUpBase(PowerUpBase other)
        {
            type = other.type;
            timer = other.timer;
            isPowerUpSpawned = other.isPowerUpSpawned;
            removeTimer = other.removeTimer;
            spawnTimer = other.spawnTimer;
            bulletTime = other.bulletTime;
            modifications = new BaseData(other.modifications);
        }

        /// <summary>
        /// Returns spawnTimer at the bought level, or 0 when the level is -1, and also stores the
        /// result in currentSpawn.
        /// </summary>
        public float spawnPowerUpTimer()
        {
            int level = DataGame.GetInstance().checkPowerUpBoughtReturnLevel(type);
            float value = 0;
            if(level >= 0 )
            {
                value = spawnTimer[level];
            }
            currentSpawn = value;
            return value;
        }

        public GameObject prefab
        {
            get
            {
                return prefabObj;
            }
        }

        public bool isSpawned
        {
            get
            {
                return isPowerUpSpawned;
            }
            set
            {
                isPowerUpSpawned = value;
            }
        }

        public float currentSpawn
        {
            get
            {
                return currentSpawnTime;
            }
            set
            {
                currentSpawnTime = value;
            }
        }
    }

    [SerializeField]
    private BaseData baseData;

    [Header("PowerUps")]
    [Space(5)]
    public List<PowerUpBase> PowerUpsTypes;

    /// <summary>
    /// Active copies, at most one per type, since AddPowerUpOfType removes the old one first.
    /// </summary>
    List<PowerUpBase> activePowerUps = new List<PowerUpBase>();

    /// <summary>
    /// Set by Awake or by GetInstance.
    /// </summary>
    private static DataGame instance = null;

    /// <summary>
    /// Reads and writes the base directly, because power-ups never change intro.
    /// </summary>
    public bool intro
    {
        get
        {
            return baseData.intro;
        }
        set
        {
            baseData.intro = value;
        }
    }

    /// <summary>
    /// Base plus every active modification; e.g. base 45 with active +5 and +10 gives 60. The other
    /// summed properties follow the same pattern.
    /// </summary>
    public float minSpeed
    {
        get
        {
            float temp = baseData.minSpeed;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.minSpeed;
            }
            return temp;
        }

        set
        {
            baseData.minSpeed = value;
        }
    }

    public Vector3 forceJump
    {
        get
        {
            Vector3 temp = baseData.forceJump;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.forceJump;
            }
            return temp;
        }

        set
        {
            baseData.forceJump = value;
        }
    }

    public Vector3 forceJumpInRamps
    {
        get
        {
            Vector3 temp = baseData.forceJumpInRamps;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.forceJumpInRamps;
            }
            return temp;
        }

        set
        {
            baseData.forceJumpInRamps = value;
        }
    }

    public float forceDownImpulse
    {
        get
        {
            float temp = baseData.forceDownImpulse;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.forceDownImpulse;
            }
            return temp;
        }

        set
        {
            baseData.forceDownImpulse = value;
        }
    }

    public float speedBackRotationY
    {
        get
        {
            float temp = baseData.speedBackRotationY;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.speedBackRotationY;
            }
            return temp;
        }

        set
        {
            baseData.speedBackRotationY = value;
        }
    }

    public float rotationCar
    {
        get
        {
            float temp = baseData.rotationCar;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.rotationCar;
            }
            return temp;
        }

        set
        {
            baseData.rotationCar = value;
        }
    }

    public float frictionSpeed
    {
        get
        {
            float temp = baseData.frictionSpeed;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.frictionSpeed;
            }
            return temp;
        }

        set
        {
            baseData.frictionSpeed = value;
        }
    }

    public float powerSpeed
    {
        get
        {
            float temp = baseData.powerSpeed;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.powerSpeed;
            }
            return temp;
        }

        set
        {
            baseData.powerSpeed = value;
        }
    }

    public float timePowerSpeed
    {
        get
        {
            float temp = baseData.timePowerSpeed;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.timePowerSpeed;
            }
            return temp;
        }

        set
        {
            baseData.timePowerSpeed = value;
        }
    }

    public float timeBackCar
    {
        get
        {
            float temp = baseData.timeBackCar;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.timeBackCar;
            }
            return temp;
        }

        set
        {
            baseData.timeBackCar = value;
        }
    }

    public float timeChangeVelocity
    {
            get
            {
                float temp = baseData.timeChangeVelocity;
                foreach (PowerUpBase powerUp in activePowerUps)
                {
                    temp += powerUp.modifications.timeChangeVelocity;
                }
                return temp;
            }

            set
            {
                baseData.timeChangeVelocity= value;
            }
    }

    public float incrementePoweVelocity
    {
        get
        {
            float temp = baseData.incrementePoweVelocity;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.incrementePoweVelocity;
            }
            return temp;
        }

        set
        {
            baseData.incrementePoweVelocity = value;
        }
    }

    public int nutsValue
    {
        get
        {
            int temp = baseData.nutsValue;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.nutsValue;
            }
            return temp;
        }

        set
        {
            baseData.nutsValue = value;
        }
    }

    public int summatoryNutsSpeed
    {
        get
        {
            int temp = baseData.summatoryNutsSpeed;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.summatoryNutsSpeed;
            }
            return temp;
        }

        set
        {
            baseData.summatoryNutsSpeed = value;
        }
    }

    public float stickingCarValue
    {
        get
        {
            float temp = baseData.stickingCarValue;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.stickingCarValue;
            }
            return temp;
        }

        set
        {
            baseData.stickingCarValue = value;
        }
    }

    /// <summary>
    /// Returns the bullet-time value of the active PT_BULLET_TIME power-up at the bought level,
    /// capped at 2. It returns 1 when none is active or the level is negative; e.g. level 4 is
    /// capped to 2 and reads bulletTime[2].
    /// </summary>
    public float bulletTime()
    {
        float bullettime = 1.0f;
        int bulletLevel = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
        if(bulletLevel > 2)
            bulletLevel = 2;
        
        if(bulletLevel >= 0 && bulletLevel <= 2)
        {
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                if(powerUp.type == powerUpType.PT_BULLET_TIME)
                {
                     bullettime = powerUp.bulletTime[bulletLevel];
                }
            }
        }

        return bullettime;
    }

    /// <summary>
    /// Remaining timer of the active bullet-time power-up, or 1 when none is active.
    /// </summary>
    public float bulletTimer()
    {
        float bulletTimer = 1.0f;
        foreach (PowerUpBase powerUp in activePowerUps)
        {
            if(powerUp.type == powerUpType.PT_BULLET_TIME)
            {
                bulletTimer = powerUp.timer;
            }
        }
        return bulletTimer;
    }


    /// <summary>
    /// Vector3 sums add component by component, following the same pattern as the float properties.
    /// </summary>
    public Vector3 offset
    {
        get
        {
            Vector3 temp = baseData.offSet;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.offSet;
            }
            return temp;
        }

        set
        {
            baseData.offSet = value;
        }
    }

    public float zoom
    {
        get
        {
            float temp = baseData.zoom;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.zoom;
            }
            return temp;
        }

        set
        {
            baseData.zoom = value;
        }
    }

    public float zoomCharacter_1
    {
        get
        {
            float temp = baseData.zoomCharacter_1;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.zoomCharacter_1;
            }
            return temp;
        }

        set
        {
            baseData.zoomCharacter_1 = value;
        }
    }

    public float zoomCharacter_2
    {
        get
        {
            float temp = baseData.zoomCharacter_2;
            foreach (PowerUpBase powerUp in activePowerUps)
            {
                temp += powerUp.modifications.zoomCharacter_2;
            }
            return temp;
        }

        set
        {
            baseData.zoomCharacter_2 = value;
        }
    }

    /// <summary>
    /// A scene instance replaces any earlier one as the shared instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Without an instance, creates a GameObject that survives scene loads and adds DataGame to it,
    /// which becomes the shared instance from then on.
    /// </summary>
    public static DataGame GetInstance()
    {
        if (instance == null)
        {
            GameObject dateObj = new GameObject("DataGame");
            DontDestroyOnLoad(dateObj);
            instance = dateObj.AddComponent<DataGame>();
        }

        return instance;
    }

    /// <summary>
    /// Counts each timed power-up down by frame time; removal waits for the second loop so indices
    /// stay valid while counting.
    /// </summary>
    void Update()
    {
        List<PowerUpBase> removeList = new List<PowerUpBase>();

        for (int i = 0; i < activePowerUps.Count; i++)
        {
            PowerUpBase p = activePowerUps[i];

            // Only exactly -1 is permanent; any other value, even a negative one, is counted down
            // and removed once it is at or below zero.
            if (p.timer == -1)
            {
                continue;
            }

            p.timer -= Time.deltaTime;
            if (p.timer <= 0)
            {
                removeList.Add(activePowerUps[i]);
            }
            activePowerUps[i] = p;
        }

        foreach (PowerUpBase p in removeList)
        {
            activePowerUps.Remove(p);
        }
    }

    /// <summary>
    /// Returns the first configured entry of the type itself, not a copy, or null.
    /// </summary>
    public PowerUpBase getPowerUp(powerUpType type)
    {
         foreach (PowerUpBase p in PowerUpsTypes)
         {
             if (p.type == type)
             {
                 return p;
             }
         }
         return null;
    }

	
    /// <summary>
    /// Checks active copies, so a timed power-up reads false once Update has removed it.
    /// </summary>
    public bool isPowerUpActive(powerUpType type)
    {
        foreach (PowerUpBase p in activePowerUps)
        {
            if (p.type == type)
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Returns the live list, so a caller that changes it changes the active power-ups directly.
    /// </summary>
    public List<PowerUpBase> getPowerUpsActive()
    {
        return activePowerUps;
    }


    /// <summary>
    /// Activates a copy of each configured entry of type whose level is bought (0 or more). The
    /// copy's duration is removeTimer[level] plus increment unless the entry is permanent (-1).
    /// Returns that timer, or 0 if nothing was added; e.g. removeTimer {5, 8} at level 1 with
    /// increment 2 gives 10.
    /// </summary>
    public float AddPowerUpOfType(powerUpType type, float increment = 0.0f)
    {
        float value = 0;
        foreach (PowerUpBase p in PowerUpsTypes)
        {
            if (p.type == type)
            {
                int level = checkPowerUpBoughtReturnLevel(type);
                if(level >= 0)
                {
                    PowerUpBase newPowerUp = new PowerUpBase(p);
                    if (newPowerUp.timer > -1)
                    {
                        newPowerUp.timer = p.removeTimer[level] + increment;
                    }
                    value = newPowerUp.timer;
                    // Removes a running copy first, so activating again restarts it instead of
                    // stacking modifications.
                    RemovePowerUpOfType(p.type);
                    activePowerUps.Add(newPowerUp);
                }
                
            }
        }
        return value;
    }

    /// <summary>
    /// Collects matches first, because removing from activePowerUps inside a foreach over it would
    /// throw.
    /// </summary>
    public void RemovePowerUpOfType(powerUpType type)
    {
         List<PowerUpBase> removeList = new List<PowerUpBase>();

         foreach (PowerUpBase p in activePowerUps)
         {
             if (p.type == type)
             {
                        removeList.Add(p);
             }
         }

         foreach (PowerUpBase p in removeList)
         {
                activePowerUps.Remove(p);
         }
    }


   /// <summary>
   /// Reads the level from the save package for turbo start, bullet time, magnetism and turbo
   /// invincibility, and returns 0 for the two character types and the turn-car turbo. Any other
   /// type gets -1, which AddPowerUpOfType and spawnPowerUpTimer treat as not available.
   /// </summary>
   int checkPowerUpBoughtReturnLevel(powerUpType type)
   {
       //Comprobar el estado de la tienda y asigna a la variable level el state correspondiente

       int level = -1;
       if (type == powerUpType.PT_TURBO_START )
       {
           level = SGamePackageSaveNew.GetInstance().startTurboLevel;
       }
       else if (type == powerUpType.PT_BULLET_TIME)
       {
           level = SGamePackageSaveNew.GetInstance().bulletTimeLevel;
       }
       else if (type == powerUpType.PT_MAGNETISM)
       {
           level = SGamePackageSaveNew.GetInstance().magnetLevel;
       }
       else if (type == powerUpType.PT_TURBO_INVENCIBILITY)
       {
           level = SGamePackageSaveNew.GetInstance().turboLevel;
       }
       else if(type == powerUpType.PT_FIRST_CHARACTER || type == powerUpType.PT_SECOND_CHARACTER || type == powerUpType.PT_TURBO_INVENCIBILITY_TURNCAR)
       {
           level = 0;
       }

       return level;
   }
}
