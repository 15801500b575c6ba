using UnityEngine;

public class ParticaleAnimator : MonoBehaviour {//creada para que las particulas funcionen durante el pause del juego
    private ParticleSystem particle;
    bool reset = true;

    void Awake () {
        particle = GetComponent<ParticleSystem>();
    }

    void OnEnable () {
        reset = true;
    }

    void Update () {
        // The third argument restarts the effect, so only the first Update after each enable
        // starts over. Later updates advance by real time even while Time.timeScale is 0.
        particle.Simulate(Time.unscaledDeltaTime, true, reset);
        if (reset) 
            reset = false;
    }
}
