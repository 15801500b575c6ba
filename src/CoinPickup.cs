/*
 * Coin that adds DataGame's nutsValue when the player or a magnet touches it, then hides itself
 * and plays a shared particle burst at its spot. setMagnetismAndNuts supplies the counter and the
 * magnet it reports to.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour
{
    private recollectNuts nuts;
    Magnetism magnetismNuts;
    ParticleSystem ps;

    void Start()
    {
        ps = GameObject.Find("UI").GetComponent<DemoScene>().nutParticles;
    }

    public void setMagnetismAndNuts(recollectNuts nutsObj, Magnetism magnet)
    {
        nuts = nutsObj;
        magnetismNuts = magnet;
    }

	public void activeNuts(bool enable)
	{
		// Without a magnet only visibility changes; with one, shown coins register for pulling and
		// hidden ones are dropped.
		if(magnetismNuts)
        {
            if(enable)
                magnetismNuts.setNuts(gameObject);
            else
                magnetismNuts.deleteNuts(gameObject);
        }
            
        
		gameObject.SetActive(enable);
	}

    void OnTriggerEnter(Collider item)
    {
        if (item.gameObject.tag == "Player" || item.gameObject.tag == "Magnet")
        {
            activeNuts(false);
            if(nuts)
                nuts.addCoins(DataGame.GetInstance().nutsValue);
            Debug.Log("Nuts OnTriggerEnter " + DataGame.GetInstance().nutsValue);

            ps.gameObject.transform.position = gameObject.transform.position;
            ps.Play();
        }
    }
}
