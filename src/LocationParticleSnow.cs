/*
 * Shifts a snow particle system sideways as the main tk2d camera moves, keeping it within the
 * location's horizontal bounds, and pauses and resumes the particles with the game. Following
 * happens only while FollowCameraX is set and the particles are playing.
 */
using UnityEngine;

public class LocationParticleSnow : ValnoNor.ScaryBehaviour
{
    tk2dCamera _cam;
    float _previousCamX;
    float _movementBufferFactor = 10;
    float _chaseBoundaryX = 30;
    float _locationBoundsX;

    public bool FollowCameraX = true;
    ParticleSystem _particles;
    public override void Start()
    {
        base.Start();

        _cam = Camera.main.transform.GetComponent<tk2dCamera>();
        _particles = GetComponent<ParticleSystem>();
        _previousCamX = _cam.transform.position.x;

        _locationBoundsX = 3841f;
    }

    public override void UpdateLoop()
    {
        base.UpdateLoop();

        if (FollowCameraX && _particles.isPlaying)
        {
            //i want to only move particles based on its position compared to the chase boundary x
            float camDisplacementX = _cam.transform.position.x - _previousCamX;
            // Maps this frame's camera movement from the range -30 to 30 onto 0 to 1, so no
            // movement gives 0.5 and a 30-unit move to the right gives 1.
            float displaceFactor = (camDisplacementX - -_chaseBoundaryX) / (_chaseBoundaryX - -_chaseBoundaryX);
            // With no movement, the factor 0.5 gives a move of 0; at factor 1, the move is one
            // tenth of the screen width.
            float moveX = (_cam.ScreenExtents.width * (displaceFactor * 2 - 1)) / Mathf.Clamp(displaceFactor, 0.0001f, 1) / _movementBufferFactor;

            // Keeps the emitter at least its shape radius plus one screen width inside each edge
            // of a strip centred on x = 0.
            float clampedPositionX = Mathf.Clamp(_particles.transform.position.x + moveX, -_locationBoundsX / 2 + (_particles.shape.radius + _cam.ScreenExtents.width), _locationBoundsX / 2 - (_particles.shape.radius + _cam.ScreenExtents.width));
            
            _particles.transform.position = new Vector3(clampedPositionX, _particles.transform.position.y, 0);

            // This is updated only while following, so camera movement made while the particles
            // are paused is applied in one step when they play again.
            _previousCamX = _cam.transform.position.x;
        }

    }

    public override void GamePaused()
    {
        base.GamePaused();
        if (_particles.isPlaying)
        {
            _particles.Pause();
        }
    }

    public override void GameResumed()
    {
        base.GameResumed();
        if (_particles.isPaused)
        {
            _particles.Play();
        }
    }

}
