namespace Particles
{
    /// <summary>
    /// How a particle moves: under a constant acceleration, or pulled toward an objective.
    /// </summary>
    enum Particle2DType
    {
        Gravity,
        Atraction
    }
}
