using UnityEngine;

public class SmoothRandom {

    static FractalNoise s_Noise;

    // a fractal noise generator that
    // progresses through time and generates
    // a value around (0, 1) some inital setup values
    // the initial setup also affects the distribution
    // of the values returned from the generator

    public static Vector3 GetVector3(float speed) {
        // Each axis uses a different offset so the components vary independently. At speed 1, time
        // advances 0.01 per second.
        float time = Time.time * 0.01f * speed;
        return new Vector3(Get().HybridMultifractal(time, 15.73f, 0.58f),
                           Get().HybridMultifractal(time, 63.94f, 0.58f),
                           Get().HybridMultifractal(time, 0.2f, 0.58f));
    }

    public static float Get(float speed) {
        float time = Time.time * 0.01f * speed;
        // Time is scaled by a further 0.01, so at equal speed this moves 100 times slower than
        // GetVector3.
        return Get().HybridMultifractal(time*0.01f, 15.7f, 0.65f); 
    }

    // get the noise instance or create one if not around
    static FractalNoise Get() {
        // Created on first use and shared by every caller.
        if (s_Noise == null) {
            s_Noise = new FractalNoise(1.27f, // lacunarity
                                       2.04f, // h
                                       8.36f);  // # of octaves
        }
        return s_Noise;
    }
}
