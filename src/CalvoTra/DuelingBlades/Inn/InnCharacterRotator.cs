/*
 * Turns horizontal touch drags that land on the character's collider into momentum, and spins the
 * creature's GameObject around its Y axis with that momentum. ProcessCharacterRotationEvents reads
 * touches, updates the momentum, then decays it and applies the rotation in the same call. While
 * the finger moves, the momentum decays fast. On release it is replaced by a fling value that
 * SmoothDamp eases back to zero. The mouse handlers read and write the same fields as the touch
 * path: currentMomentum, lastPositionX and rotatingCharacter.
 */
using System.Linq;
using CalvoTra.DuelingBlades.Creature;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn
{
  public class InnCharacterRotator
  {
    private const byte LEFT_MOUSE_BUTTON_ID = 0;
    private const float MIN_MOVEMENT_FOR_ROTATION = 0.01f;
    private const float SMOOTH_SPEED = 0.67f;
    private const float MAX_DAMP_SPEED = 10f;
    private readonly Collider collider;
    private readonly GameCreature gameCreature;
    private readonly float rotationMultiplier;
    private readonly float spinMultiplier;
    /// <summary>
    /// Degrees applied per call as a negated Y rotation; its sign follows the drag direction.
    /// </summary>
    private float currentMomentum;
    /// <summary>
    /// SmoothDamp's velocity state; it must persist between calls for the ease-out to stay
    /// continuous.
    /// </summary>
    private float currentVelocity;
    private bool rotatingCharacter;
    private float lastPositionX;

    public InnCharacterRotator(Collider collider, GameCreature gameCreature, float rotationMultiplier, float spinMultiplier)
    {
      this.collider = collider;
      this.gameCreature = gameCreature;
      this.rotationMultiplier = rotationMultiplier;
      this.spinMultiplier = spinMultiplier;
    }

    public void ProcessCharacterRotationEvents()
    {
      HandleTouchMomentumUpdate();

      float currentMomentumAbs = Mathf.Abs(currentMomentum);
      // Below 0.01 nothing is decayed or rotated, so a tiny leftover momentum simply stays in
      // place.
      if (currentMomentumAbs > MIN_MOVEMENT_FOR_ROTATION)
      {
        // While dragging, each call keeps 33% of the momentum, for example 10 -> 3.3 -> 1.09.
        // After release, SmoothDamp eases toward zero over about 0.67 seconds, capped at speed 10.
        currentMomentum = rotatingCharacter
          ? Mathf.Lerp(currentMomentum, 0f, SMOOTH_SPEED)
          : Mathf.SmoothDamp(currentMomentum, 0f, ref currentVelocity, SMOOTH_SPEED, MAX_DAMP_SPEED);
        gameCreature.CreatureGameObject.transform.Rotate(0f, -currentMomentum, 0f);
      }
    }

    private void HandleTouchMomentumUpdate()
    {
      RaycastHit raycastHit;
      // Stationary touches are skipped. Only the first moving touch whose ray hits the collider is
      // handled in a frame.
      foreach (Touch touch in Input.touches.Where(t => t.phase != TouchPhase.Stationary))
      {
        Ray ray = Camera.main.ScreenPointToRay(touch.position);
        if (collider.Raycast(ray, out raycastHit, Mathf.Infinity))
        {
          HandleTouch(touch);
          break;
        }
      }
    }

    private void HandleTouch(Touch touch)
    {
      switch (touch.phase)
      {
        case TouchPhase.Began:
          // Began does not set rotatingCharacter; only a following Moved does, through
          // UpdateMomentum.
          currentMomentum = 0;
          lastPositionX = touch.position.x;
          break;
        case TouchPhase.Moved:
          UpdateMomentum(touch.position.x - lastPositionX);
          lastPositionX = touch.position.x;
          break;
        case TouchPhase.Ended:
        case TouchPhase.Canceled:
          // A tap with no Moved phase in between ends without a fling, so momentum stays at 0.
          if (rotatingCharacter)
          {
            FinalizeCharacterRotation(touch.position.x - lastPositionX);
          }
          break;
      }
    }

    private void HandleMouseMomentumUpdate()
    {
      if (Input.GetMouseButtonDown(LEFT_MOUSE_BUTTON_ID))
      {
        HandleStartCharacterRotation();
      }
      else if (Input.GetMouseButton(LEFT_MOUSE_BUTTON_ID) && rotatingCharacter)
      {
        HandleContinueCharacterRotation();
      }
      else if (Input.GetMouseButtonUp(LEFT_MOUSE_BUTTON_ID) && rotatingCharacter)
      {
        FinalizeCharacterRotation(Input.mousePosition.x - lastPositionX);
      }
    }

    private void HandleStartCharacterRotation()
    {
      RaycastHit raycastHit;
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (collider.Raycast(ray, out raycastHit, Mathf.Infinity))
      {
        currentMomentum = 0;
        lastPositionX = Input.mousePosition.x;
        rotatingCharacter = true;
      }
    }

    private void HandleContinueCharacterRotation()
    {
      RaycastHit raycastHit;
      float deltaX = Input.mousePosition.x - lastPositionX;
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (collider.Raycast(ray, out raycastHit, Mathf.Infinity) && 
          Mathf.Abs(deltaX) > MIN_MOVEMENT_FOR_ROTATION)
      {
        UpdateMomentum(deltaX);
      }
      // Updated even when the ray misses, so movement made off the collider is not counted on the
      // next frame.
      lastPositionX = Input.mousePosition.x;
    }

    private void UpdateMomentum(float deltaX)
    {
      rotatingCharacter = true;
      // Momentum accumulates over the drag; for example deltaX 20 with multiplier 0.5 adds 10.
      currentMomentum += deltaX * rotationMultiplier;
    }

    private void FinalizeCharacterRotation(float deltaX)
    {
      rotatingCharacter = false;
      // Replaces the momentum rather than adding to it; for example a last delta of 4 with
      // spinMultiplier 2 gives 8.
      currentMomentum = deltaX * spinMultiplier;
    }
  }
}
