/*
 * Drives an AI opponent car in a 2D race. Init wires the engine, suspension, health, turbo, weapon
 * and skin modules to the car's child rigidbodies and builds one Wheel record per wheel body. Each
 * Update then places the health bar, raises or restores engine speed depending on whether the car
 * is behind the main car, sets wheel friction and sprites, and caps horizontal speed. Health
 * module events scale the health bar and trigger Death, which notifies RaceManager, scatters the
 * wheels, ejects the Player child and deactivates the car. Update relies on Init having set
 * basicSpeed and filled Wheels.
 */
using UnityEngine;
using System.Collections.Generic;
public class Car2DAIController : MonoBehaviour
{
	#region

	[Space(5)]
	[SerializeField]
	Vector2 currentVelocity;
	[Space(5)]
	[SerializeField]
	private float maxVelocityX = 70f;
	[Space(5)]
	public Car2DEngineModuleBase EngineModule = new Car2DEngineModuleBase();
	public Car2DSuspensionModuleBase SuspensionModule = new Car2DSuspensionModuleBase();
	public Car2DHealthModuleBase HealthModule = new Car2DHealthModuleBase();
	public Car2DTurboModule Turbo = new Car2DTurboModule();
	public Car2DGhostModuleBase GhostModule = new Car2DGhostModuleBase();
	public Car2DSkinerModule SkinerModule = new Car2DSkinerModule();
	public Car2DWeaponModuleBase WeaponModule = new Car2DWeaponModuleBase();
	public List<Wheel> Wheels = new List<Wheel>();
	#endregion
	
	/// <summary>
	/// Health bar offset above the car, replaced by the body sprite's height when the bar is
	/// created.
	/// </summary>
	private Vector3 yOffset = new Vector3(0, 1, 0);
	
	public float Radius;
	public bool isBoss;
	
	private Transform _carMain;
	
	private List<Rigidbody2D> wheelsrigitbodyes;
	
	[System.Serializable]
	public class Car2DTurboModule : Car2DPowerModuleBase
	{
		public Transform TurboTransform;
		public Pool.Scraps turboScrap = Pool.Scraps.scrap7;
		
		public override void UsePowerImmediately ()
		{
			base.UsePowerImmediately ();
			// Spawns a scrap at the turbo point, jittered by up to 0.3 units on x and y, and
			// aligns it with the turbo when the pool returns an object.
			GameObject obj = Pool.Scrap(turboScrap, TurboTransform.position+new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f)), TurboTransform.rotation.eulerAngles.z, 1, 0.1f, false, 0f);
			if(obj != null) obj.transform.rotation = TurboTransform.rotation;
		}
		
	}
	
	/// <summary>
	/// Per-wheel state. CollNum is set to 3 on ground contact and drops by one in each
	/// SpeedCalculate before it is tested, so particles run for two frames after a contact.
	/// </summary>
	public class Wheel
	{
		public Rigidbody2D _wheel;
		public int CollNum;
		public PhysicsMaterial2D material;
		public int WheelSpeedType;
		
		public Vector2 Point = new Vector2();
		
		tk2dSprite _sprite;
		public tk2dSprite WheelSprite { get {
				if(_sprite == null && _wheel != null)
					_sprite = _wheel.gameObject.GetComponent<tk2dSprite>();
				return _sprite;
			}}
		
		public float AngularVel { get { return Mathf.Abs(_wheel.angularVelocity); }}
		
		public float MaxFriction;
		
		/// <summary>
		/// A Ground-layer contact stores the first contact point and resets the countdown; any
		/// other contact zeroes the point but leaves CollNum counting down.
		/// </summary>
		public void SetPoint(Collision2D coll, bool wheel) {
			if(coll.gameObject.layer == LayerMask.NameToLayer("Ground")) {
				this.Point = coll.contacts[0].point;
				CollNum = 3;
			}else {
				this.Point = Vector2.zero;
			}
		}
	}
	#region properties
	Transform CarMain {
		get {
			if(_carMain == null) {
				_carMain = RaceManager.instance.car;
			}
			return _carMain;
		}
	}
	/// <summary>
	/// Built on the first call and reused later: non-trigger circle colliders that carry a
	/// Rigidbody2D on the same object.
	/// </summary>
	public List<Rigidbody2D> WheelsRigitbodies() {
		if (wheelsrigitbodyes == null)
		{
			CircleCollider2D[] allcircleRegitBodies;
			List<Rigidbody2D> RegitBodies = new List<Rigidbody2D>();
			
			allcircleRegitBodies = GetComponentsInChildren<CircleCollider2D>();
			for (int i = 0; i < allcircleRegitBodies.Length; i++) {
				if(allcircleRegitBodies[i].isTrigger) continue;
				if (allcircleRegitBodies[i].GetComponent<Rigidbody2D>() != null)
				{
					RegitBodies.Add(allcircleRegitBodies[i].GetComponent<Rigidbody2D>());
				}
				wheelsrigitbodyes = RegitBodies;
			}
		}
		return wheelsrigitbodyes;
	}
	
	/// <summary>
	/// Same filter as WheelsRigitbodies but rescanned on every call, returning transforms.
	/// </summary>
	public List<Transform> WheelsTransforms() {
		CircleCollider2D[] allcircleRegitBodies;
		List<Transform> RegitBodies = new List<Transform>();
		
		allcircleRegitBodies = GetComponentsInChildren<CircleCollider2D>();
		
		for (int i = 0; i < allcircleRegitBodies.Length; i++) {
			if(allcircleRegitBodies[i].isTrigger) continue;
			if (allcircleRegitBodies[i].GetComponent<Rigidbody2D>() != null)
			{
				
				RegitBodies.Add(allcircleRegitBodies[i].transform);
			}
		}
		
		return RegitBodies;
	}
	
	public List<GameObject> BodyObjects()
	{
		return new List<GameObject>(){SkinerModule.BodySkin.BodySprites.gameObject, GetComponentInChildren<PolygonCollider2D>().gameObject};
	}
	
	/// <summary>
	/// Every Rigidbody2D under the car, including wheels; Update treats the first entry as the main
	/// body.
	/// </summary>
	public List<Rigidbody2D> BodyRegitBodyes()
	{
		Rigidbody2D[] allRegitBodies;
		List<Rigidbody2D> RegitBodies = new List<Rigidbody2D>();
		allRegitBodies = GetComponentsInChildren<Rigidbody2D>();
		for (int i = 0; i < allRegitBodies.Length; i++) {
			RegitBodies.Add(allRegitBodies[i]);
		}
		return RegitBodies;
	}
	
	Transform _healthLabel;
	/// <summary>
	/// On first call, instantiates the AIHealthBar prefab, sets yOffset to the body sprite's
	/// height, switches each sliced sprite to this car's sprite collection under the same sprite
	/// name, and parents the bar to the car.
	/// </summary>
	public Transform HealthLabel () { 
		if(_healthLabel == null) {
			GameObject health = Instantiate(Resources.Load("AIHealthBar"), new Vector2(0, SkinerModule.BodySkin.BodySprites.GetComponent<Renderer>().bounds.size.y), Quaternion.Euler(0, 0, 0)) as GameObject;
			yOffset = new Vector2(0, SkinerModule.BodySkin.BodySprites.GetComponent<Renderer>().bounds.size.y);
			tk2dSlicedSprite[] HealthSprites = health.GetComponentsInChildren<tk2dSlicedSprite>();
			for (int i = 0; i < HealthSprites.Length; i++)
			{
				string name = HealthSprites[i].CurrentSprite.name;
				HealthSprites[i].Collection = gameObject.GetComponentInChildren<tk2dSprite>().Collection;
				HealthSprites[i].SetSprite(name);
			}
			_healthLabel = health.transform;
			_healthLabel.parent = transform;
		}
		return _healthLabel; }
	
	
	Transform _healthLine;
	
	/// <summary>
	/// Stays null until HealthLabel has created the bar.
	/// </summary>
	Transform HealthLine () { 
		if(_healthLabel != null && _healthLine == null) {
			_healthLine = _healthLabel.GetChild(0).transform;
		}
		
		return _healthLine; }
	
	/// <summary>
	/// Reuses a child named turboTransform, or creates one placed on top of the wheel named
	/// RearWheel (its y plus the collider radius).
	/// </summary>
	void FindTurbo() {
		GameObject _turbo = null;
		if(transform.Find("turboTransform")) {
			_turbo = transform.Find("turboTransform").gameObject;
		}else {	
			_turbo = new GameObject("turboTransform");
			List<Transform> wheels = WheelsTransforms();
			foreach (var item in wheels) {
				if(item.GetComponent<Collider2D>().isTrigger) continue;
				if( item.GetComponent<Rigidbody2D>() != null) {
					if(item.gameObject.name == "RearWheel") {
						_turbo.transform.parent = transform;
						_turbo.transform.position = new Vector2(item.position.x, item.position.y+item.GetComponent<CircleCollider2D>().radius);
					}
				}
			}
		}
		Turbo.TurboTransform = _turbo.transform;
	}
	
	#endregion
	public bool Enabled
	{
		get { return _enabled; }
		set
		{
			// Propagates to five modules; the ghost and skin modules are left untouched.
			WeaponModule.Enabled = SuspensionModule.Enabled = EngineModule.Enabled = HealthModule.Enabled = Turbo.Enabled = _enabled = value; 
		}
	}
	private bool _enabled;
	
	Transform player;
	public Transform Player () { 
		if(player == null) {
			player = transform.Find("Player");
		}
		return player;
	}
	
	List<Rigidbody2D> allBodies;
	
	/// <summary>
	/// The skin module goes first because the health and weapon setup read its body and rocket
	/// skins. basicSpeed is captured after engine setup as the baseline for SpeedCalculate.
	/// </summary>
	public void Init()
	{
		
		SkinerModule.Init(0, 0, 0, 0, 0, null, -1, -1);
		SuspensionModule.InitAI(GetComponent<Rigidbody2D>(), WheelsRigitbodies(), 1);
		
		EngineModule.InitAI(WheelsRigitbodies(), 1);
		basicSpeed = EngineModule.MaxSpeed;
		
		HealthModule.Init(SkinerModule.BodySkin.CheckBodyDetail, BodyObjects(), 1);
		HealthModule.OnDieEvent += Death;
		HealthModule.OnHealthChangeEvent += ChangeLabelValue;
		
		Turbo.InitAI(BodyRegitBodyes(), 1);
		
		WeaponModule.InitAI(transform, 0, Radius, RaceManager.instance.carController.transform, SkinerModule.RocketSkin.SetSprite);
		
		
		FindTurbo();
		
		// Wheels is filled in the same order as WheelsRigitbodies, so matching indices refer to
		// the same body.
		for (int i = 0; i < WheelsRigitbodies().Count; i++) {
			Wheels.Add(new Wheel());
			Wheels[i]._wheel = WheelsRigitbodies()[i];
			Wheels[i].material = WheelsRigitbodies()[i].GetComponent<Collider2D>().sharedMaterial;
			Wheels[i].MaxFriction = WheelsRigitbodies()[i].GetComponent<Collider2D>().sharedMaterial.friction;
			Wheels[i]._wheel.GetComponent<WheelComponent>().WheelCollisEvent += Wheels[i].SetPoint;
			
		}
		
		// The driver object stays hidden until DeathEffect shows it.
		if(Player() != null) {
			Player().gameObject.SetActive(false);
		}
		
	}
	public void Difficuld(int Engine = 1, int Susp = 1, int Power = 1)
	{
		EngineModule.ChangeDifficult(Engine);
		SuspensionModule.ChangeDifficult(Susp);
		Turbo.ChangeDifficult(Power);
		// Each Engine level adds 3 to max health, for example Engine 2 adds 6. Health is then
		// refilled; repeated calls keep adding.
		HealthModule.MaxValue += 3f *Engine;
		HealthModule.Value = HealthModule.MaxValue;
		HealthModule.UpdateModuleValue(HealthModule.MaxValue);
	}
	
	public void Death()
	{
		if(isBoss) {
			RaceManager.instance.OnBossKilled();
		}else {
			RaceManager.instance.OnEnemyKill();
		}
		RaceManager.instance.OnAIDie(this.transform);
		DeathEffect();
	}
	float basicSpeed;
	
	/// <summary>
	/// The force is 1000 times each wheel's mass, so every wheel gets the same upward push with a
	/// random x between -1 and 1. Each wheel becomes an ObjectActor with health 5.
	/// </summary>
	public void DeathEffect() {
		Pool.Animate(Pool.Explosion.exp1, gameObject.transform.position);
		Pool.Animate(Pool.Explosion.skull, gameObject.transform.position);
		
		Audio.Play("game_catapult");
		Audio.Play("game_pilot"+Random.Range(0, 2));
		
		for (int i = 0; i < WheelsRigitbodies().Count; i++)
		{
			WheelsRigitbodies()[i].transform.parent = null;
			ObjectActor act = WheelsRigitbodies()[i].gameObject.AddComponent<ObjectActor>();
			act.Health = 5;
			act.scrap = Pool.Scraps.w1_wheel;
			WheelsRigitbodies()[i].AddForce(new Vector2(Random.Range(1f, -1f), 1)*1000*WheelsRigitbodies()[i].mass);
			if(WheelsRigitbodies()[i].GetComponent<Collider2D>() != null) {
				WheelsRigitbodies()[i].gameObject.layer = LayerMask.NameToLayer("Car");
			}
		}
		
		if(Player() != null) {
			Player().gameObject.SetActive(true);
			
			Player().parent = null;
			Rigidbody2D r = Player().gameObject.AddComponent<Rigidbody2D>();
			r.gravityScale = 0;
			r.interpolation = RigidbodyInterpolation2D.Interpolate;
			// The driver gets a gravity-free body pushed diagonally and is drawn at twice its
			// scale.
			r.AddForce(new Vector3(1, 1, 0)*1000);
			
			Player().rotation = Quaternion.Euler(0, 0, 0);
			Player().localScale = new Vector3 (2, 2, 0);
			EngineModule.Disable(Player().gameObject, 4);
		}
		
		// Module flags are turned off before the component and GameObject are deactivated.
		Enabled = false;
		gameObject.GetComponent<Car2DAIController>().enabled = false;
		gameObject.SetActive(false);
	}
	
	public void SetDamage(float damage)
	{
		HealthModule.IncreaseHealth(-damage);
	}
	
	void Update()
	{
		// Skipped while the game is paused.
		if(Time.timeScale == 0f)
			return;
		
		// The first Update creates the health bar.
		HealthLabel().position = transform.position+yOffset;
		HealthLabel().rotation = Quaternion.Euler(0, 0, 0);
		
		SpeedCalculate();
		
		if( allBodies == null ) allBodies = BodyRegitBodyes();
		currentVelocity = allBodies[0].velocity;
		// Only the first body is tested. For example, with a limit of 70 and an x velocity of 85,
		// every body is clamped to 70 on x and keeps its y.
		if(Mathf.Abs(allBodies[0].velocity.x) > maxVelocityX) {
			foreach (var item in allBodies) {
				item.velocity = new Vector2(Mathf.Clamp(item.velocity.x, -maxVelocityX, maxVelocityX), item.velocity.y);
			}
		}
	}
	public void SpeedCalculate() {
		
		if(CarMain == null) return;
		
		if(transform.position.x < CarMain.position.x) {
			// A car behind the main car gets a 15% boost, for example a basicSpeed of 20 becomes
			// 23.
			EngineModule.MaxSpeed = basicSpeed*1.15f;
		}else{
			EngineModule.MaxSpeed = basicSpeed;
		}
		
		for (int i = 0; i < Wheels.Count; i++) {
			Wheels[i].CollNum -= 1;
			// Friction scales with the speed ratio, so at half of MaxSpeed it is half of
			// MaxFriction. The material is the shared one, so every collider using it changes.
			Wheels[i].material.friction = Wheels[i].MaxFriction*(EngineModule.Speed/EngineModule.MaxSpeed);
			// Below 1200 gives type 0, 1200 up to 1900 gives type 1, and 1900 or more gives type
			// 2. The wheel sprite is picked by this type.
			if(Wheels[i].AngularVel < 1900 && Wheels[i].AngularVel >= 1200) {
				Wheels[i].WheelSpeedType = 1;
			}else if(Mathf.Abs(Wheels[i]._wheel.angularVelocity) >= 1900) {
				Wheels[i].WheelSpeedType = 2;
			}else{
				Wheels[i].WheelSpeedType = 0;
			}
			
			SkinerModule.Render.ChangeDefoultSprite(Wheels[i].WheelSprite, Wheels[i].WheelSpeedType);
			
			
			if( Wheels[i].CollNum > 0 ) {
				WheelParticleCalculate(Wheels[i]);
			}
		}
	}
	
	public void ChangeHealth(float dmg)
	{
		HealthModule.ChangeHealth(dmg);
	}
	float angle;
	private float Angle(float dir)
	{
		// Zero direction keeps the angle from the previous call, stored in the field.
		if (dir > 0) angle = 100 + transform.rotation.z;
		if (dir < 0) angle = 1 + transform.rotation.z;
		return angle;
	}
	float power;
	private float Power(Rigidbody2D wheel)
	{
		// Angular speed over linear speed, divided by 100 and clamped to 0–1. For example, 900
		// over 10 gives 0.9.
		power = Mathf.Clamp(Mathf.Abs(wheel.angularVelocity) / Mathf.Abs(wheel.velocity.magnitude) / 100, 0, 1);
		return power;
	}
	int kParticle;
	
	public void WheelParticleCalculate(Wheel w) {
		if(!RaceManager.instance.isStarted) return;
		// Particles only after the race has started, at power 0.6 or more, and while the wheel is
		// moving.
		if(Power(w._wheel) < 0.6f || Mathf.Abs(w._wheel.velocity.magnitude) == 0f) return;
		
		ParticleEffect(w.Point, Angle(Mathf.Sign(-w._wheel.angularVelocity)), Power(w._wheel));
	}
	private void ParticleEffect(Vector2 pos, float _angle, float _power)
	{
	}
	private void ChangeLabelValue() {
		// Bar width is the health fraction, for example 15 of 30 gives 0.5.
		HealthLine().localScale = new Vector3(HealthModule.Value/HealthModule.MaxValue, 1, 0);
	}
	private void OnCollisionEnter2D(Collision2D coll) {
		// Impacts above 10 units of relative speed spawn 10 scraps per contact point, each rotated
		// between 60 and 119 degrees.
		if(coll.relativeVelocity.magnitude > 10) {
			for (int i = 0; i < coll.contacts.Length; i++)
			{
				for (int k = 0; k < 10; k++)
				{
					GameObject scrap = Pool.Scrap (Pool.Scraps.scrap3, coll.contacts[i].point,
   transform.rotation.eulerAngles.z + (Random.Range(-30, 30)),
   Random.Range(1, 5),
   Random.Range(0.01f, 0.6f), true, 0.5f);
					// An empty pool ends all spawning for this collision.
					if(scrap == null) return;
					scrap.transform.rotation = Quaternion.AngleAxis(
						(90 + (Random.Range(-30, 30))), 
						Vector3.forward);
				}
			}
		}
	}
}
