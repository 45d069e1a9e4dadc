/*
 * Holds coin, diamond and piece amounts in a lazily created singleton and reports each change
 * through the base model's update event. Each setter ignores a value equal to the current one.
 * Otherwise it fills ValueUpdateEventArgs with its own key and the old and new values, stores the
 * new value, and only then dispatches. Listeners that read the property therefore already see the
 * new amount.
 */
using UnityEngine;

public class MoneyDataModeManager : BaseModel  {
	
	private static MoneyDataModeManager mInstance;
	
	public static bool hasInstance {
		get {
			return !(mInstance == null);
		}
	}
	
	/// <summary>
	/// The first call creates the instance, and every later call returns that same object.
	/// </summary>
	public static MoneyDataModeManager GetInstance() {
		if (!hasInstance) {
			mInstance = new MoneyDataModeManager();
		}
		return mInstance;
	}
	
	
	/// <summary>
	/// These are the starting amounts. Events come only from the setters, so the initial values
	/// announce nothing.
	/// </summary>
	private float coinValue = 999999;
	private float diamondValue = 99999;
	private float characterPieceValue = 9999;
	
	private float petPieceValue_0 = 9999;
	private float petPieceValue_1 = 9999;
	private float petPieceValue_2 = 9999;
	
	public float CoinValue{
		get{return coinValue;}
		set{
			// The comparison is exact float equality. Setting 100 when the value is already 100
			// sends no event.
			if (coinValue == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "CoinValue";
			args.oldValue = coinValue;
			args.newValue = value;
			coinValue = value;
			DispatchValueUpdateEvent(args);
		}
	}
	
	public float DiamondValue{
		get{return diamondValue;}
		set
		{
			if (diamondValue == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "DiamondValue";
			args.oldValue = diamondValue;
			args.newValue = value;
			diamondValue = value;
			DispatchValueUpdateEvent(args);
		}
	}
	
	public float CharacterPieceValue{
		get{return characterPieceValue;}
		set
		{
			if (characterPieceValue == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "CharacterPieceValue";
			args.oldValue = characterPieceValue;
			args.newValue = value;
			characterPieceValue = value;
			DispatchValueUpdateEvent(args);
		}
	}
	
	
	public float PetPieceValue_0{
		get{return petPieceValue_0;}
		set
		{
			if (petPieceValue_0 == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "PetPieceValue_0";
			args.oldValue = petPieceValue_0;
			args.newValue = value;
			petPieceValue_0 = value;
			DispatchValueUpdateEvent(args);
		}
	}
	
	public float PetPieceValue_1{
		get{return petPieceValue_1;}
		set
		{
			if (petPieceValue_1 == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "PetPieceValue_1";
			args.oldValue = petPieceValue_1;
			args.newValue = value;
			petPieceValue_1 = value;
			DispatchValueUpdateEvent(args);
		}
	}
	
	public float PetPieceValue_2{
		get{return petPieceValue_2;}
		set
		{
			if (petPieceValue_2 == value) return;
			var args = new ValueUpdateEventArgs();
			args.key = "PetPieceValue_2";
			args.oldValue = petPieceValue_2;
			args.newValue = value;
			petPieceValue_2 = value;
			DispatchValueUpdateEvent(args);
		}
	}
}
