using UnityEngine;

[System.Serializable]
public class BoostInfo : ScriptableObject {

    public enum TIMED_BOOST_STATE {NOT_READY, READY, ACTIVE};

    [System.Serializable]
	public struct BoostSet{
		public bool boostIsActive; public float triggerScore, duration, effect, extraValue;
		public Sprite icon;				//boost icon image
        public Sprite inactiveIcon;	//boost icon image
		public Texture boostTexture;	//boost texture image
 		public Transform boostModel;	//model that spins in the center of the screen as a boost result
		public ParticleSystem boostBuff;	//particles when this boost is activated
		public float unlockPrice;       //price to unlock this boost
		public GGval.EEffectsClips audioClip;
		public RestrictionValues restrictionValues;
		
		#region c'tor
		/// <summary>
		/// Plain field-by-field constructor; levels set up in the inspector skip it.
		/// </summary>
		public BoostSet(	bool boostIsActive, 
						float	triggerScore,			// the amount of points required to activate the boost
						float 	duration,				// how long does it last
						float 	effect,					// effect of boostx
						float 	extraValue,				// additional effect value for the boost
						Sprite icon,					// the icon for the boost
                        Sprite inactiveIcon,			// the icon for the boost
						Texture boostTexture,			// Texture used in a boostTrigger
						Transform boostModel,			// model that does a pseudo spin in a boostTrigger
						ParticleSystem boostBuff,		// particle effect that goes with a boost
						float unlockPrice,				// price to unlock this boost
						GGval.EEffectsClips audioClip)		// what clip to play when the boost is activated
		{
			this.boostIsActive 	= boostIsActive;
			this.triggerScore 	= triggerScore;
			this.duration		= duration;
			this.effect 		= effect;
			this.extraValue 	= extraValue;
			this.icon 			= icon;
            this.inactiveIcon 			= inactiveIcon;
			this.boostTexture 	= boostTexture;
			this.boostModel 	= boostModel;
			this.boostBuff 		= boostBuff;
			this.unlockPrice 	= unlockPrice;
			this.audioClip		= audioClip;
		}
		#endregion
	}
	
    [System.Serializable]
    public struct Boost{
		public Loc.ID	boostName,//nazwa boosta
		boostDescription,//opis boosta
		effectInfo;//opis efektu (dodatkowe informacje)
        public Gval.POWERUPS powerUpType;//typ boosta
        public BoostSet[] boostLevels;//poziomy boosta (zestawy boosta)
		/// <summary>
		/// NonSerialized fields are not saved in the asset, so they reset to defaults on load and
		/// must be set at run time.
		/// </summary>
		[System.NonSerialized]
		public Gval.BOOSTTYPE boostButtonType;//for checing if you can use it or not
		[System.NonSerialized]
		public float timedBoostMenuIconInc;//ikona boosta w menu
		[System.NonSerialized]
		public float boostTimeCount;
		[System.NonSerialized]
		public TIMED_BOOST_STATE timedBoostState;//czy boost jest w stanie gotowym do uruchomienia, czy jescze ladowany, czy wlasnie uzywany
		[System.NonSerialized]
		public float cameraValueInc;//zmiana zmiennej wartosci kamery
		public bool timedBoost;//czy dany boost jest uzywany na okreslony czas
		public bool knocksIncTime;
		public bool hitsIncTime;
		[System.NonSerialized]
		public bool unlocked;//czy boost jest odblokowany?
		[System.NonSerialized]
		public int usesLeft;//pozostale uzycia
		[System.NonSerialized]
		public int currLevel;//aktualny poziom (zestaw danycj)
		public float rechargePrice;
		public Gval.GLOBALTYPE myGlobalType;
		
		#region Ctor
		/// <summary>
		/// timedBoostMenuIconInc, boostTimeCount and the other NonSerialized values are set here
		/// but not kept in the asset.
		/// </summary>
		public Boost(		Loc.ID 				boostName, 						Loc.ID 					boostDescription, 								Loc.ID effectInfo,																			Gval.POWERUPS powerUpType,
							BoostSet[] 			boostLevels,	float 	timedBoostMenuIconInc, 	float boostTimeCount, 		TIMED_BOOST_STATE 		timedBoostState, 	float cameraValueInc, bool timedBoost, bool knocksIncTime, bool hitsIncTime,
							float rechargePrice, Gval.BOOSTTYPE boostButtonType
						)
		{
			this.boostName = boostName; this.boostDescription = boostDescription; this.effectInfo = effectInfo; this.powerUpType = powerUpType; this.boostLevels = boostLevels;
            this.timedBoostMenuIconInc = timedBoostMenuIconInc; this.boostTimeCount = boostTimeCount; this.timedBoostState = timedBoostState; this.cameraValueInc=cameraValueInc;
			this.timedBoost = timedBoost; this.knocksIncTime=knocksIncTime; this.hitsIncTime=hitsIncTime;
            // Runtime state is not taken from parameters: every boost starts locked, at level 0,
            // with 5 uses.
            this.unlocked   = false; this.usesLeft = 5; this.currLevel = 0;
			this.rechargePrice = rechargePrice;
			this.boostButtonType = boostButtonType;
		}
		#endregion
		
		/// <summary>
		/// Returns a default BoostSet (all zero, null assets) when currLevel is past the last
		/// level, so callers never index out of range but must handle null icons.
		/// </summary>
		public BoostSet curr{ //aktualny zestaw boosta potrzebny do wyswietlenia ikony i innych tego typu sprawczynosci
			get{ 	if(currLevel <= this.boostLevels.Length-1)
						return this.boostLevels[currLevel];
					return new BoostSet();
			} 
		}
		
		/// <summary>
		/// No bounds check: throws IndexOutOfRangeException on the last level, so check hasNextLvl
		/// first.
		/// </summary>
		public BoostSet nextLvl { get{ return this.boostLevels[currLevel+1];} }
		
		/// <summary>
		/// True while at least one level lies above currLevel; false for an empty boostLevels
		/// array.
		/// </summary>
		public bool hasNextLvl{ get{ return (currLevel+1 < this.boostLevels.Length); } }
		
		public string getInfoText()
		{
			// Past the last level there is no data to format, so an empty string is returned
			// instead.
			if(currLevel > this.boostLevels.Length-1)
				return string.Empty;
			
			// The localized effectInfo string takes {0} duration, {1} effect, {2} extraValue, {3}
			// triggerScore; e.g. "Lasts {0}s" with duration 5 gives "Lasts 5s".
			return string.Format(Loc.getString(effectInfo), boostLevels[currLevel].duration, boostLevels[currLevel].effect, boostLevels[currLevel].extraValue, boostLevels[currLevel].triggerScore);
		}

		// curr gives a blank level past the last one, so this never throws
		public Sprite getBoostIcon()
		{
			return curr.icon;
		}
    }
	
	public Gval.BOOSTTYPE buttonType;//npr walki
	public Boost[] boosts;

	// index in boosts of the entry of that global type, -1 if none
	public int globalTypeToIndex(Gval.GLOBALTYPE type)
	{
		for (int i = 0; i < boosts.Length; i++)
			if (boosts[i].myGlobalType == type)
				return i;
		return -1;
	}
}
