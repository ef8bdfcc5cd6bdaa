/*
 * Moves the player along waypoints of a chain of EndBlock objects while the ship steers toward its
 * own waypoints, and A/D input spins rotated and plInTube2 around the tube. Speed starts from the
 * game mode and keeps growing, faster under nitro, which also widens the camera view. Travelled
 * distance feeds gc.score. An endTube trigger spawns a block and destroys the one before it, so
 * nextBlock must be set before a block's last waypoint is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerControl : MonoBehaviour {
	public GameController gc;
	public float speed;
	public float speedRotate;
	public bool isPressed;
	public Transform target;
	public Transform targetShip;
	private int side;
    public int idWp;
    public int idWpShip;
    public Transform plInTube;
    public Transform plInTube2;
    public Transform rotated;
    private Quaternion targetRotation;

	private float distance;
	public float nitroTimer;
	public float nitroTimeMax;
	public int nitroMultiply;

	public float opacityTimer;
	public float opacityTimeMax;
	public bool isOpacity;

	public Transform ship;
	private float shipRoll;

	public ParticleSystem speedParticles;
	void Start () {
		
		gc = FindObjectOfType<GameController>();
		speedRotate = 200;
		switch (gc.gameMode)
		{
			case GameController.GameMode.Easy:
				speed = 15;
				break;
			case GameController.GameMode.Normal:
				speed = 20;
				break;
			case GameController.GameMode.Hard:
				speed = 25;
				break;
		}
		
	}
	
	
	void Update () {
		// Uses the multiplier from the previous frame, since it is set further down: speed gains 1
		// per 50 seconds, or 1 per 10 under nitro.
		speed += Time.deltaTime/50*nitroMultiply;
        speedParticles.startSpeed = speed * 3;
		PlayerMove();

		if (opacityTimer <= 0)
		{
			if (!isOpacity)
			{
				nitroMultiply = 1;
				isOpacity = true;
			}
		}
		else
		{
			opacityTimer -= Time.deltaTime;
			if (isOpacity)
			{
				isOpacity = false;
			}
		}


		// While nitro runs the multiplier is 5 and the field of view widens by 40 per second
		// toward 100; afterwards it narrows by 20 per second toward 65.
		if (nitroTimer <= 0)
		{

			nitroMultiply = 1;
			if (Camera.main.fieldOfView > 65)
			{
				Camera.main.fieldOfView-=Time.deltaTime*20;
			}
		}
		else
		{
			if (Camera.main.fieldOfView < 100)
			{
				Camera.main.fieldOfView += Time.deltaTime*40;
			}

			nitroMultiply = 5;
			nitroTimer -= Time.deltaTime;
		}

		if (Input.GetKey(KeyCode.D))
		{
			_Rotate(1);
		}

		if (Input.GetKeyUp(KeyCode.D))
		{
			_RotateStop();
		}

		if (Input.GetKey(KeyCode.A))
		{
			_Rotate(-1);
		}

		if (Input.GetKeyUp(KeyCode.A))
		{
			_RotateStop();
		}
	}

	void PlayerMove()
	{

		// Only whole units reach the score: at speed 20 and 0.02 s frames distance goes 0.4, 0.8,
		// 1.2, adding 1, then resets and drops the 0.2.
		distance+=Time.deltaTime*speed*nitroMultiply;
		

		gc.score+=(int)distance;
		if (distance >= 1)
		{
			distance = 0;
		}
		


		


		


        // Within 0.05 of the waypoint the index advances, or the next block takes over at index 0;
        // the player does not move that frame.
        if (Vector3.Distance(transform.position, target.GetComponent<EndBlock>().wayPoints[idWp].position) < 0.05f)
        {
            if (idWp < target.GetComponent<EndBlock>().wayPoints.Length -1)
            {
                idWp++;
            }
            else
            {
                target = target.GetComponent<EndBlock>().nextBlock.transform;
                idWp = 0;
            }
        }
        else
        {
            // Writes the player's roll plus plInTube's roll into the waypoint's own local z angle
            // before aiming at it.
            target.GetComponent<EndBlock>().wayPoints[idWp].localEulerAngles = new Vector3(target.GetComponent<EndBlock>().wayPoints[idWp].localEulerAngles.x, target.GetComponent<EndBlock>().wayPoints[idWp].localEulerAngles.y, transform.localEulerAngles.z + plInTube.localEulerAngles.z);
            targetRotation = Quaternion.LookRotation(target.GetComponent<EndBlock>().wayPoints[idWp].position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed / 8 * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, target.GetComponent<EndBlock>().wayPoints[idWp].position, speed * Time.deltaTime);
        }



        // The ship switches waypoints within 20 units and only turns here; plInTube copies its
        // rotation.
        if (Vector3.Distance(ship.position, targetShip.GetComponent<EndBlock>().wayPoints[idWpShip].position) < 20f)
        {
            if (idWpShip < targetShip.GetComponent<EndBlock>().wayPoints.Length - 1)
            {
                idWpShip++;
            }
            else
            {
                targetShip = targetShip.GetComponent<EndBlock>().nextBlock.transform;
                idWpShip = 0;
            }
        }
        else
        {
            ship.rotation = Quaternion.Slerp(ship.rotation, Quaternion.LookRotation(targetShip.GetComponent<EndBlock>().wayPoints[idWpShip].position - ship.position), speed / 10 * Time.deltaTime);
            plInTube.rotation = ship.rotation;
        }

        

        if (isPressed)
        {
            // Each transform spins at half of speedRotate degrees per second in the side
            // direction.
            rotated.Rotate(Vector3.forward, side * speedRotate * Time.deltaTime / 2);
            plInTube2.Rotate(Vector3.forward, side * speedRotate * Time.deltaTime / 2);

            if (shipRoll < 0.4f)
            {
                shipRoll += Time.deltaTime/2;
            }
            // EulerAngles takes radians, so the roll stays near 0.4 rad at most; Lerp clamps
            // Time.time to 1, so after the first second the ship snaps to that roll.
            gc.ships[gc.idShip].transform.localRotation = Quaternion.Lerp(gc.ships[gc.idShip].transform.rotation, Quaternion.EulerAngles(0, 0, -shipRoll * side), Time.time);

            // Outside Hard mode the turn rate stops growing once it passes 450; in Hard it grows
            // until a key is released.
            if (gc.gameMode != GameController.GameMode.Hard)
            {
                if (speedRotate < 450)
                {
                    speedRotate += Time.deltaTime * speed * 15 * nitroMultiply;
                }
            }
            else
            {
                speedRotate += Time.deltaTime * speed * 40 * nitroMultiply;
            }
        }
        else
        {
            if (shipRoll > 0)
            {
                shipRoll-=Time.deltaTime;
            }
            gc.ships[gc.idShip].transform.localRotation = Quaternion.Lerp(gc.ships[gc.idShip].transform.rotation, Quaternion.EulerAngles(0, 0, -shipRoll * side), Time.time);
        }
    }

    public void _Rotate(int id)
    {
        side = id;
        

        isPressed = true;

    }
    public void _RotateStop()
    {
        speedRotate = 200;
        isPressed = false;
    }

    void OnTriggerEnter (Collider coll)
	{
		if(coll.CompareTag("endTube")) {
            gc.SpawnBlock();

            Destroy(coll.transform.parent.GetComponent<EndBlock>().previousBlock);
		}
    }
}
