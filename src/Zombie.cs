/*
 * Runs a pooled zombie enemy: it chases the player on a NavMeshAgent, attacks the player or a
 * barricade it touches, loses limbs when hit, and on death sinks into the ground and deactivates
 * itself. OnEnable resets the body, health and animator and enters Run, and OnDisable returns the
 * object to GameManager's pool, so each activation is a fresh life. Every transition goes through
 * State_Change, which stops all coroutines and starts the one for the new state, so one state
 * coroutine runs at a time. Once ActiveState is Dead, State_Change ignores further requests until
 * OnEnable sets Run directly.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class Zombie : MonoBehaviour
{
    /// <summary>
    /// Run, Walk and Crawl move the agent, while Attack, Barricade and Damage hold it at speed 0;
    /// Crawl also changes how later requests are routed.
    /// </summary>
    public enum ZombieState
    {
        Run,Walk, Crawl, Attack, Barricade ,Damage, Dead 
    };

    public ZombieState ActiveState;
    /// <summary>
    /// Overwritten from GameManager.Zombie_health in Init, so 100 only holds until the first
    /// enable.
    /// </summary>
    int Health = 100;

    NavMeshAgent Agent;
    public Transform Player_Position;
    Animator Anim;

    /// <summary>
    /// Set on touching a barricade trigger and cleared when that barricade falls; a non-null
    /// Handler makes a damaged zombie go back to Barricade instead of Run.
    /// </summary>
    Collider barricade;
    barricade Handler;
    /// <summary>
    /// Per-instance mesh copy, created once and reused on later enables so repeated painting never
    /// touches the shared asset.
    /// </summary>
    Mesh Paintedmesh;

    public GameObject head;
    public GameObject leftarm;
    public GameObject leftforearm;
    public GameObject rightarm;
    public GameObject rightforearm;
    public GameObject rightupleg;
    public GameObject rightleg;
    public GameObject leftupleg;
    public GameObject leftleg;

    public GameObject Hull;


    /// <summary>
    /// Scale given to a lost limb so that it collapses to nothing without the bone being removed.
    /// </summary>
    Vector3 hide = new Vector3(-0.001f, 0, 0);

    /// <summary>
    /// All work runs before the single yield, so the painting is already applied when
    /// StartCoroutine returns; the StopAllCoroutines in State_Change cannot cut it short.
    /// </summary>
    IEnumerator Paint()
    {
        SkinnedMeshRenderer Originalmesh = Hull.GetComponent<SkinnedMeshRenderer>();
        if (Paintedmesh == null) Paintedmesh = (Mesh)Instantiate(Originalmesh.sharedMesh); //make one mesh copy, as to not modify all other instances of same model
        Originalmesh.sharedMesh = Paintedmesh;
        Vector3[] vertices = Originalmesh.sharedMesh.vertices;
        Color[] colors = new Color[vertices.Length];
        // About a tenth of the vertices get alpha 1 and all others keep the base colour with alpha
        // 0; with 1000 vertices, target is 100 and start falls in 0..899.
        int target = (int)(vertices.Length * .1f);
        int start = Random.Range(0, vertices.Length - target);
        int count = 0;

        Color main = Color.black;

        // Eight base colours, several with random channels, so pooled zombies come back looking
        // different.
        switch (Random.Range(0, 8))
        {
            case 0:
                main = new Color(.1f, .5f, .1f, 0);
                break;
            case 1:
                main = new Color(0f, Random.Range(.5f, 1f), Random.Range(.5f, 1f), 0);
                break;
            case 2:
                main = new Color(Random.Range(.5f, 1f), .5f, Random.Range(.5f, 1f), 0);
                break;
            case 3:
                main = new Color(Random.Range(.5f, 1f), Random.Range(.5f, 1f), 0f, 0);
                break;
            case 4:
                main = new Color(0f, Random.Range(.5f, 1f), 0f, 0);
                break;
            case 5:
                main = new Color(0f, .5f, Random.Range(.5f, 1f), 0);
                break;
            case 6:
                main = new Color(Random.Range(.5f, 1f), .5f, 0, 0);
                break;
            case 7:
                main = new Color(.8f, .8f, .8f, 0);
                break;
        }

        for (int i = 0; i < vertices.Length; i++)
        {
            colors[i] = main;
            // After start, each vertex has about an even chance to open a patch of up to 40
            // consecutive marked vertices; with target 100 that gives runs of 40, 40 and 20.
            if (i > start && count < target)
            {
                if (Random.Range(0f, 2f) > 1)
                {
                    for (int m = 0; m < 40; m++)
                    {
                        if (count < target && i < vertices.Length)
                        {
                            colors[i] = main + new Color(0f, 0f, 0f, 1f);
                            count++;
                            i++;
                        }
                    }
                    // Undoes the outer loop's i++ so that the vertex after a patch is still
                    // visited.
                    i--;
                }
            }
        }

        Originalmesh.sharedMesh.colors = colors; // set altered vertex color to original model

        yield return null;
    }

    /// <summary>
    /// Undoes limb hiding and collider disabling from the previous life and caches Agent and Anim,
    /// which NavMeshOn and Reset_Animator need right after.
    /// </summary>
    void Init()
    {
        barricade = null;
        Handler = null;
        StartCoroutine(Paint());

        head.transform.localScale = Vector3.one;
        leftarm.transform.localScale = Vector3.one;
        leftforearm.transform.localScale = Vector3.one;
        rightarm.transform.localScale = Vector3.one;
        rightforearm.transform.localScale = Vector3.one;
        leftupleg.transform.localScale = Vector3.one;
        leftleg.transform.localScale = Vector3.one;
        rightupleg.transform.localScale = Vector3.one;
        rightleg.transform.localScale = Vector3.one;

        head.GetComponent<CapsuleCollider>().enabled = true;
        leftarm.GetComponent<CapsuleCollider>().enabled = true;
        leftforearm.GetComponent<CapsuleCollider>().enabled = true;
        rightarm.GetComponent<CapsuleCollider>().enabled = true;
        rightforearm.GetComponent<CapsuleCollider>().enabled = true;
        leftupleg.GetComponent<CapsuleCollider>().enabled = true;
        leftleg.GetComponent<CapsuleCollider>().enabled = true;
        rightupleg.GetComponent<CapsuleCollider>().enabled = true;
        rightleg.GetComponent<CapsuleCollider>().enabled = true;

        Health = GameManager.Instance.Zombie_health;

        Agent = this.gameObject.GetComponent<NavMeshAgent>();
        Anim = this.gameObject.GetComponent<Animator>();

    }

    void OnEnable()
    {

        // Must run first, because NavMeshOn and Reset_Animator use the Agent and Anim cached in
        // Init.
        Init();

        NavMeshOn();
        Reset_Animator();

        GameManager.Instance.Pool.Remove(this.gameObject);
        // Setting the state directly clears Dead or Crawl from the previous life; otherwise
        // State_Change would ignore or reroute the Run request.
        ActiveState = ZombieState.Run;
        State_Change(ZombieState.Run);

        GameManager.Instance.Zombies_count += 1;
    }

    /// <summary>
    /// Deactivation, including the one at the end of the death coroutines, puts the object back
    /// into the pool.
    /// </summary>
    void OnDisable()
    {
        GameManager.Instance.Pool.Add(this.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {

        // The animator's Barricade flag stands for "already at a barricade", so a second trigger
        // does not restart the attack.
        if (!Anim.GetBool("Barricade"))
        {
            barricade = other;
            Handler = barricade.gameObject.GetComponent<barricade>();
            State_Change(ZombieState.Barricade);
        }
    }

    void Damage()
    {
        State_Change(ZombieState.Damage);
    }

    /// <summary>
    /// A head hit kills at once, without going through Damage or changing Health.
    /// </summary>
    void Headshot()
    {
        if (ActiveState != ZombieState.Dead) 
        {
            State_Change(ZombieState.Dead);
            head.transform.localScale = hide;
            head.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Arm hits go through Damage and cost health; leg hits instead switch to Crawl.
    /// </summary>
    void LeftArm()
    {
        if (ActiveState != ZombieState.Dead)
        {
            Damage();
            leftarm.transform.localScale = hide;
            leftarm.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void LeftForeArm()
    {
        if (ActiveState != ZombieState.Dead)
        {
            Damage();
            leftforearm.transform.localScale = hide;
            leftforearm.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void RightArm()
    {
        if (ActiveState != ZombieState.Dead)
        {
            Damage();
            rightarm.transform.localScale = hide;
            rightarm.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void RightForeArm()
    {
        if (ActiveState != ZombieState.Dead)
        {
            Damage();
            rightforearm.transform.localScale = hide;
            rightforearm.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Leg hits make the zombie crawl; once it crawls, any later hit kills it through
    /// AI_Dead_Crawl.
    /// </summary>
    void LeftUpLeg()
    {
        if (ActiveState != ZombieState.Dead)
        {
            State_Change(ZombieState.Crawl);

            leftupleg.transform.localScale = hide;
            leftupleg.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void LeftLeg()
    {
        if (ActiveState != ZombieState.Dead)
        {
            State_Change(ZombieState.Crawl);

            leftleg.transform.localScale = hide;
            leftleg.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void RightUpLeg()
    {
        if (ActiveState != ZombieState.Dead)
        {
            State_Change(ZombieState.Crawl);

            rightupleg.transform.localScale = hide;
            rightupleg.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void RightLeg()
    {
        if (ActiveState != ZombieState.Dead)
        {
            State_Change(ZombieState.Crawl);

            rightleg.transform.localScale = hide;
            rightleg.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    void State_Change(ZombieState NewState)
    {
        // A dead zombie ignores every request, which also stops the calls that follow a kill in
        // AI_GetDamage.
        if (ActiveState != ZombieState.Dead) 
        {
            
        // Also stops the coroutine that made this call, so the steps after a State_Change call
        // inside a coroutine run only until its next yield.
        StopAllCoroutines();

        //game logic for switching states

        if (ActiveState == ZombieState.Crawl)
        {
            // ActiveState stays Crawl here; Attack, Barricade, Damage, Dead and Crawl all end in
            // AI_Dead_Crawl, while Run and Walk start nothing after all coroutines have been
            // stopped.
            switch (NewState)
            {
                case ZombieState.Attack:
                    {
                        StartCoroutine(AI_Dead_Crawl());
                    }
                    break;
                case ZombieState.Barricade:
                    {
                        StartCoroutine(AI_Dead_Crawl());
                    }
                    break;
                case ZombieState.Damage:
                    {
                        StartCoroutine(AI_Dead_Crawl());
                    }
                    break;
                case ZombieState.Run:
                    {
                    }
                    break;
                case ZombieState.Walk:
                    {
                    }
                    break;
                case ZombieState.Dead:
                    {
                        StartCoroutine(AI_Dead_Crawl());
                    }
                    break;
                case ZombieState.Crawl:
                    {
                        StartCoroutine(AI_Dead_Crawl());
                    }
                    break;

            }
        }

        else
        {

            // Assigned before the switch so that the started coroutine sees the new state, for
            // example the Run check in AI_GoToPlayer.
            ActiveState = NewState;

            switch (ActiveState)
            {
                case ZombieState.Attack:
                    {
                        Agent.speed = 0;
                        Anim.SetBool("Attack", true);
                        StartCoroutine(AI_Attack());
                    }
                    break;
                case ZombieState.Barricade:
                    {
                        Agent.speed = 0;
                        Anim.SetBool("Barricade", true);
                        StartCoroutine(AI_Attack_Barricade());
                    }
                    break;
                case ZombieState.Damage:
                    {
                        Agent.speed = 0;
                        Anim.SetTrigger("Damage");
                        StartCoroutine(AI_GetDamage());
                    }
                    break;
                case ZombieState.Run:
                    {   
                        NavMeshOn();
                        // Run moves at speed 3 and Walk at speed 1; the Walk animation is chosen
                        // by setting Speed to 0.
                        Agent.speed = 3;
                        StartCoroutine(AI_GoToPlayer());
                    }
                    break;
                case ZombieState.Walk:
                    {
                        NavMeshOn();
                        Agent.speed = 1;
                        Anim.SetFloat("Speed", 0);
                        StartCoroutine(AI_GoToPlayer());
                    }
                    break;
                case ZombieState.Dead:
                    {
                        StartCoroutine(AI_Dead());
                    }
                    break;
                case ZombieState.Crawl:
                    {
                        StartCoroutine(AI_Crawl());
                    }
                    break;

            }



        }

        }
    }

    /// <summary>
    /// Revive fires only when a death flag is still set, that is, when a zombie killed earlier
    /// comes back from the pool; a fresh one just gets the flags cleared.
    /// </summary>
    void Reset_Animator()
    {

        if (Anim.GetBool("Death") || Anim.GetBool("Death2") || 
            Anim.GetBool("Death3") || Anim.GetBool("Death4")) 
        {
            Anim.SetBool("Death",  false);
            Anim.SetBool("Death2", false);
            Anim.SetBool("Death3", false);
            Anim.SetBool("Death4", false);
            Anim.SetTrigger("Revive");
        }

        else
        {
            Anim.SetBool("Death", false);
            Anim.SetBool("Death2", false);
            Anim.SetBool("Death3", false);
            Anim.SetBool("Death4", false);
        }



        Anim.SetBool("Attack", false);
        Anim.SetBool("Barricade", false);

        Anim.SetFloat("Speed", 1);
        
    }

    /// <summary>
    /// Holds the zombie for two seconds while LegHit plays, then lets it crawl on at speed 1.
    /// </summary>
    IEnumerator AI_Crawl()
    {
        Agent.speed = 0;
        Anim.SetTrigger("LegHit");
        yield return new WaitForSeconds(2f);
        Agent.speed = 1;
        // A zombie that loses a leg while at a barricade dies instead of crawling on.
        if (Handler != null){
            State_Change(ZombieState.Dead);
        }
    }

    /// <summary>
    /// Sets Dead itself, because the Crawl branch of State_Change never assigns ActiveState.
    /// </summary>
    IEnumerator AI_Dead_Crawl()
    {
        ActiveState = ZombieState.Dead;
        GameManager.Instance.Kills += 1;

        NavMeshOff();

        Anim.SetBool("Death4", true);
        // The AudioSource is guaranteed by RequireComponent on the class.
        audio.Play();

        yield return new WaitForSeconds(5f);

        // Sinks at 0.5 units per second after the five-second death animation, so from y = 0 it
        // takes about two seconds to reach -1.
        while (transform.position.y > -1f) 
        {
            transform.Translate(Vector3.down * Time.deltaTime * .5f);
            yield return new WaitForEndOfFrame();
        }

        // The count goes down before deactivation, matching the increment in OnEnable.
        GameManager.Instance.Zombies_count--;
        yield return new WaitForSeconds(.5f);
        this.gameObject.SetActive(false);

    }

    /// <summary>
    /// The destination is set once, from the player's position when Run or Walk began.
    /// </summary>
    IEnumerator AI_GoToPlayer()
    {
        Agent.SetDestination(Player_Position.position);
        
        yield return new WaitForSeconds(1f);

        // Only a Run zombie checks its distance; in Walk the loop body never runs and the agent
        // just follows the path set above.
        while (Agent.enabled && ActiveState == ZombieState.Run)
        {
            // The attack starts when the remaining path is between 1 and 2.1 units, and
            // State_Change then stops this loop.
            if (Agent.remainingDistance > 1 && Agent.remainingDistance < 2.1f)
            {
                State_Change(ZombieState.Attack);
            }

            yield return null;

        }
    }

    /// <summary>
    /// Each cycle lasts 4.09 seconds, and the player is hit 1 second into it.
    /// </summary>
    IEnumerator AI_Attack()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            GameManager.Instance.Player_health = GameManager.Instance.Player_health -
                Random.Range(GameManager.Instance.Zombie_damage_min, GameManager.Instance.Zombie_damage_max);

            yield return new WaitForSeconds(3.09f);
        }
    }

    /// <summary>
    /// The barricade is hit every 2.61 seconds (1.16 + 1.45), each time losing a random amount
    /// between the zombie damage bounds.
    /// </summary>
    IEnumerator AI_Attack_Barricade()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.16f);

            if (Handler.Health > 0)
            {
                Handler.Health -= Random.Range(GameManager.Instance.Zombie_damage_min,
                                               GameManager.Instance.Zombie_damage_max);
            }

            else
            {
                // Clearing Handler here makes later Damage states return to Run instead of
                // Barricade.
                barricade = null;
                Handler = null;
                Anim.SetBool("Barricade", false);
                State_Change(ZombieState.Run);
            }

            // Skipped when the barricade has fallen, since State_Change(Run) stops this coroutine.
            yield return new WaitForSeconds(1.45f);
        }
    }
    IEnumerator AI_GetDamage()
    {

        // Health is already spent, so the zombie dies without any score.
        if (Health <= 0)
        {
            if (ActiveState != ZombieState.Dead) {
                State_Change(ZombieState.Dead);   
            }

            yield break;
        }

        // With Health 100 and Damage_standart 40, the test 60 > 0 passes and Health drops by 40
        // plus a random extra of at most 20, then the zombie pauses 1.35 s.
        if (Health - GameManager.Instance.Damage_standart > 0)
        {
            Health -= (GameManager.Instance.Damage_standart + Random.Range(0, GameManager.Instance.Damage_standart / 2));
            GameManager.Instance.Score += Random.Range(80, 120);
            yield return new WaitForSeconds(1.35f);
        }

        else
        {
            // The hit that would bring Health to zero or below scores more, and it kills without
            // changing Health; the return call below is ignored because ActiveState is Dead.
            GameManager.Instance.Score += Random.Range(450, 550);
            State_Change(ZombieState.Dead);
        }

        if (Handler == null){
            State_Change(ZombieState.Run);
        }
        else{
            State_Change(ZombieState.Barricade);
        }





    }

    IEnumerator AI_Dead()
    {
        
        GameManager.Instance.Kills += 1;

        NavMeshOff();

        // Each of the three death animations is chosen with about a one-in-three chance.
        float rand = Random.Range(0f, 3f);

        if (rand > 2f) {
            Anim.SetBool("Death", true);
        }
        else if (rand > 1f) {
            Anim.SetBool("Death2", true);
        }
        else {
            Anim.SetBool("Death3", true);
        }
        
        audio.Play();

        yield return new WaitForSeconds(5f);

        while (transform.position.y > -1f) {
            transform.Translate(Vector3.down * Time.deltaTime * .5f);
            yield return new WaitForEndOfFrame();
        }

        GameManager.Instance.Zombies_count--;
        yield return new WaitForSeconds(.5f);
        this.gameObject.SetActive(false);

    }

    void NavMeshOn()
    {
        Agent.enabled = true;
    }

    /// <summary>
    /// Each step checks enabled again, so the path is cleared and the agent stopped before it is
    /// disabled.
    /// </summary>
    void NavMeshOff()
    {
        if (Agent.enabled) {
            Agent.ResetPath();
        }

        if (Agent.enabled) {
            Agent.Stop(true);
        }

        if (Agent.enabled) {
            Agent.enabled = false;
        }
        
    }

}
