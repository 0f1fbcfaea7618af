/*
 * Player turret: it starts at the chosen level's transform and turns with the aim joystick.
 * Between shot_start and shot_stop it fires a hitscan ray from the screen centre every 60/Rate
 * seconds. The name of the collider it hits picks the message, effect and score. Ammo, score and
 * the hit statistics all go through GameManager, and an empty magazine comes back here as Reload.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
	public Joystick Aim;
	public GameObject MainCamera;
	public GameObject flash;
	
	public GameObject Blood;
	public GameObject BloodHeadshot;

	private Transform cache;
	
	public float Sense;
	public float damping;
	
	private Vector2 AimData = Vector2.zero;

	private bool sampled;
	
	private Quaternion SampleRotation;
	private Quaternion SampleRotationCam;
	private Quaternion Zero;
	
	private Quaternion ResultRotation;
	private Quaternion CameraRotation = new Quaternion(0,0,0,0);

	
	private float timerate;

	public Animator weapon;
	
	private bool reloading;
	private bool firing;
	private IEnumerator fire_routine;
	private IEnumerator flash_routine;
	
	private Camera cam;
	
	public bool nosound;
	
	void Start () 
	{
		// GameManager.Level is one-based, hence the - 1.
		transform.position = GameManager.Instance.Levels[GameManager.Instance.Level-1].position;
		transform.rotation = GameManager.Instance.Levels[GameManager.Instance.Level-1].rotation;
		timerate = 60f / GameManager.Instance.Rate;
		cam = MainCamera.GetComponent<Camera>();
	}
	
	void shot_start()
	{
		// A new Fire runs only when none is active and no reload is under way. The enumerator is
		// kept so StopCoroutine can stop this exact instance.
		if (!firing && !reloading)
		{
			StartCoroutine(fire_routine = Fire());
		}
	}
	
	void shot_stop()
	{
		// Clearing firing also tells Reload not to resume fire once the magazine is refilled.
		firing = false;
		StopCoroutine(fire_routine);
		weapon.SetBool("Shot", false);
	}
	
	/// <summary>
	/// Sends message to the root object of the struck collider, with the hit point when paint is
	/// set, and spawns GameManager's Blood or Chunks there. The int Random.Range excludes its upper
	/// bound, so a base of 300 adds 300 to 599 points.
	/// </summary>
	void Hit_Effect(RaycastHit hit, bool chunks, string message, int score, bool paint = false )
	{
		if (!paint)
		{
		hit.collider.transform.root.gameObject.SendMessage(message);
		}
		
		if (paint)
		{
			hit.collider.transform.root.gameObject.SendMessage(message,hit.point);
		}
		
		
		GameObject effect = null;
		
		if (!chunks)
		{
			effect = Instantiate(GameManager.Instance.Blood ) as GameObject;
		}
		if (chunks)
		{
			effect = Instantiate(GameManager.Instance.Chunks) as GameObject;
		}
		
		effect.transform.position = hit.point;
		effect.SetActive(true);
		GameManager.Instance.Score += Random.Range(score, score * 2);
		
	}
	
	/// <summary>
	/// Each pass is one shot: restart the muzzle flash, play the sound, raycast 100 units, tally
	/// the result, then spend one round. Spending the last round makes GameManager send Reload.
	/// </summary>
	IEnumerator Fire()
	{ 
		firing = true;
		weapon.SetBool("Shot", true);
		
		while(!reloading && firing)
		{
			if (!firing)
			{
				yield break;
			}
			Ray fire = cam.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2 , 0));
			float firelength = 100;
			
			flash.SetActive(false);
			// Restarting the flash routine lets rapid shots each show a full 0.1 s flash.
			StopCoroutine(flash_routine);
			StartCoroutine(flash_routine = flash_now());
			audio.Play();
			
			RaycastHit hit;
			
			// Only colliders tagged "Zombie" count as hits; a miss still counts as a shot and
			// still uses ammo.
			if (Physics.Raycast(fire, out hit, firelength) && hit.collider.gameObject.CompareTag("Zombie"))
			{
				
				
				// Head hits send "Headshot" with chunks and a base of 300; named limb colliders
				// send their own name with chunks and 150.
				if(hit.collider.gameObject.name == "Head") 
				{
					Hit_Effect(hit, true , "Headshot" , 300);
					GameManager.Instance.headshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "LeftArm")
				{
					Hit_Effect(hit, true, "LeftArm", 150);
					GameManager.Instance.armshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "LeftForeArm")
				{
					Hit_Effect(hit, true , "LeftForeArm", 150);
					GameManager.Instance.armshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "RightArm")
				{
					Hit_Effect(hit, true , "RightArm", 150);
					GameManager.Instance.armshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "RightForeArm")
				{
					Hit_Effect(hit, true, "RightForeArm", 150);
					GameManager.Instance.armshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "LeftUpLeg")
				{
					Hit_Effect(hit, true, "LeftUpLeg", 150);
					GameManager.Instance.legshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "LeftLeg")
				{
					Hit_Effect(hit, true, "LeftLeg", 150);
					GameManager.Instance.legshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "RightUpLeg")
				{
					Hit_Effect(hit, true, "RightUpLeg", 150);
					GameManager.Instance.legshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "RightLeg")
				{
					Hit_Effect(hit, true, "RightLeg", 150);
					GameManager.Instance.legshots ++;
					GameManager.Instance.hits ++;
				}
				else if(hit.collider.gameObject.name == "Zombie")
				{
					Hit_Effect(hit, true, "RightLeg", 150);
					GameManager.Instance.legshots ++;
					GameManager.Instance.hits ++;
				}
				else 
				{
					// Any other zombie collider gets a blood effect, a "Damage" message and a base
					// of 75.
					Hit_Effect(hit, false, "Damage" , 75);
					GameManager.Instance.hits ++;
				}
			}
			GameManager.Instance.shots ++;
			GameManager.Instance.Ammo --;
			yield return new WaitForSeconds(timerate);
		}
	}
	
	IEnumerator flash_now()
	{
		flash.SetActive(true);
		yield return new WaitForSeconds (0.1f);
		flash.SetActive(false);
	}
	
	/// <summary>
	/// The pause is 3.5 s in scaled time. Fire resumes only if shot_stop has not been called
	/// meanwhile.
	/// </summary>
	IEnumerator Reload ()
	{
		StopCoroutine(fire_routine);
		reloading = true;
		weapon.SetTrigger("Reload");
		weapon.SetBool("Shot", false);
		yield return new WaitForSeconds(3.5f);
		GameManager.Instance.Ammo = GameManager.Instance.MaxAmmo;
		reloading = false;
		if (firing)
		{
			StartCoroutine(fire_routine = Fire());
		}
	}
	
	
	/// <summary>
	/// Rotations are sampled when a touch begins. Targets are offsets from that sample by the
	/// clamped joystick value times Sense degrees, so Sense 30 with a clamped input of 0.5 aims 15
	/// degrees away from where the touch began. Both the body and the camera ease toward their
	/// targets at deltaTime * damping.
	/// </summary>
	void Update()
	{
		AimData = Aim.Coordinates;
		
		// Releasing the touch clears the samples, so the next touch starts from the current
		// rotation.
		if (sampled && !Aim.HasTouch)
		{
			SampleRotation = Zero;
			SampleRotationCam =  Zero;
			sampled = false;			
		}
		if (!sampled && Aim.HasTouch)
		{			
			SampleRotation = transform.rotation;
			SampleRotationCam =  MainCamera.transform.localRotation;
			sampled = true;
		}
		
		// Input is applied only when both axes are non-zero.
		if (AimData.x != 0 &&  AimData.y != 0 && Aim.HasTouch)
		{
			ResultRotation = Quaternion.Euler( 0,  SampleRotation.eulerAngles.y + (Mathf.Clamp(AimData.x * Aim.acceleration, -1, 1) * Sense) , 0);
			CameraRotation =  Quaternion.Euler( SampleRotationCam.eulerAngles.x - Mathf.Clamp(AimData.y * Aim.acceleration, -1, 1) * Sense,0 , 0);
			// Clamps the quaternion's x component. For a pure pitch x equals sin(angle/2), so ±0.3
			// limits the pitch to about ±35 degrees.
			CameraRotation = new Quaternion (Mathf.Clamp(CameraRotation.x, -0.3f,0.3f), CameraRotation.y, CameraRotation.z, CameraRotation.w);
			
			transform.rotation = Quaternion.Lerp(transform.rotation, ResultRotation, Time.deltaTime * damping);
			MainCamera.transform.localRotation = Quaternion.Lerp(MainCamera.transform.localRotation, CameraRotation, Time.deltaTime * damping);	
		}
	}	
}
