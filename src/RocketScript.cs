/*
 * A rocket that is launched with Go, flown by the pool's FlyingRocket list and exploded on its
 * first trigger contact. isEnemy decides its side: a player rocket hurts cars that have an AI
 * controller and counts kills toward two achievements. An enemy rocket hurts the player's car and
 * shakes the camera. Every contact explodes and deactivates it, whether or not damage was dealt.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour, IItemBase {

	public float FlyTime { get; set; }
	public float AngularSpeed { get; set; }
	public float Speed { get; set; }
	public float _damage { get; set; }
	
	public Transform SmokeTransform;
	bool isEnemy = false;
	
	public Transform transform 
	{
		get { return gameObject.transform; } 
		set { }
	}
	
	/// <summary>
	/// Plays the launch sound, points the rocket up, places it at pos and hands it to the pool's
	/// flying list. target may be null.
	/// </summary>
	public void Go(Vector2 pos, Transform target = null, bool _isEnemy = false)
	{
		Audio.PlayAsync("car_rocket");
		isEnemy = _isEnemy;
		transform.rotation = Quaternion.Euler(0,0,90);
		this.gameObject.SetActive(true);
		transform.position = pos;

		Pool.FlyingRocket rocket = new Pool.FlyingRocket(transform, target, AngularSpeed, Speed, 2.0F);
		Pool.instance.rockets.Add(rocket);
    }
	
	public void OnTriggerEnter2D (Collider2D coll)
	{
        // Player rockets damage only CarEnemy objects and enemy rockets only CarMainChild objects;
        // any other contact explodes without damage.
        if ((coll.gameObject.CompareTag("CarEnemy") && !isEnemy) || (coll.gameObject.CompareTag("CarMainChild") && isEnemy))
        {
            AddDamage(coll.gameObject);
            Explosion();
        }
		else
		{
			Explosion();
		}
	}
	
	public void AddDamage(GameObject obj)
	{
		if (!isEnemy)
		{
            // Searches parents too, because the collider hit may belong to a child of the car.
            Car2DAIController AI = obj.GetComponentInParent<Car2DAIController>();

            if (AI == null)
                return;
			
			AI.HealthModule.ChangeHealth(-_damage);
            // A kill counts when health is zero or below after this hit, and the same kill count
            // is sent to both achievements.
            if (AI.HealthModule.Value <= 0f)
            {
                ProgressBase<ProgressManager>.instance.game.statistics.killsByRocket++;
                GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.ROCKETEER, ProgressBase<ProgressManager>.instance.game.statistics.killsByRocket);
                GameCenterWrapper.AchievementUpdate(GameCenterWrapper.AchievementType.HUNTER, ProgressBase<ProgressManager>.instance.game.statistics.killsByRocket);
            }
		}
		else
		{
            Car2DController car = obj.GetComponentInParent<Car2DController>();

            if (car == null)
                return;

            CarFollow.instance.Shake();

			car.HealthModule.ChangeHealth(-_damage);
		}
	}
	
	public void Explosion()
	{
        Audio.Play("car_explosion");
		Pool.Animate(Pool.Explosion.exp1, transform.position, null);
		this.gameObject.SetActive(false);
	}
}
