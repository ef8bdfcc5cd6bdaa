/*
 * Reacts to the player's trigger contacts: obstacles cost a shield charge or open the lose window,
 * prizes add 10 crystals, and nitro pickups refill the nitro timer. The menu flag makes the object
 * spin about its up axis instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerColliders : MonoBehaviour {
	PlayerControl pl;
    public bool menu;
    public float speedMenu;
    private void Start () {
		pl = FindObjectOfType<PlayerControl>();
	}
	
    private void Update()
    {
        if (menu)
        {
            transform.Rotate(Vector3.up * Time.deltaTime * speedMenu);
        }
    }

    private void OnTriggerEnter(Collider coll)
	{
		if(coll.CompareTag("obstacle")) {
			
			// An active shield with no charges left, or immunity without a shield, lets the
			// obstacle pass untouched.
			if (pl.gc.shieldActive)
			{
				if (pl.gc.shieldValue > 0)
				{
					pl.gc.shieldActive = false;
					pl.gc.shielEffect.SetActive(false);
					pl.gc.shieldValue--;
					pl.gc.UpdateShield();
					pl.gc.shipsShield[pl.gc.idShip].SetActive(false);

					pl.gc.soundsManager.PlayOneShot(pl.gc.soundsBox[2]);
					Destroy(coll.gameObject);
				}
			}
			else
			{
				if (!pl.gc.immunityActive)
				{
					if (GameController.Instance.Timer <= 0)
					{
						GBNHZshow.Instance.Show("lose");
						GameController.Instance.Timer = 120;
					}

					pl.gc.SavePlayerPrefs();
					pl.gc.wndGame.SetActive(false);
					pl.gc.wndLose.SetActive(true);
					// Disabling PlayerControl stops its Update, so movement halts while the lose
					// window shows.
					pl.enabled = false;
					pl.gc.soundsManager.PlayOneShot(pl.gc.soundsBox[3]);

					Destroy(coll.gameObject);
				}
			}
	        
		}
		else if(coll.CompareTag("prize_1")) {
			pl.gc.soundsManager.PlayOneShot(pl.gc.soundsBox[0]);
			pl.gc.cristals+=10;
			Destroy(coll.gameObject);
		}
		else if(coll.CompareTag("prize_2")) {
			pl.gc.soundsManager.PlayOneShot(pl.gc.soundsBox[1]);
			pl.gc.cristals+=10;
			// This prize's collider sits on a child object, so the parent is destroyed instead.
			Destroy(coll.transform.parent.gameObject);
		}
        else if(coll.CompareTag("nitro"))
        {
            pl.nitroTimer = pl.nitroTimeMax;
            Destroy(coll.gameObject);
        }
        
	}
}
