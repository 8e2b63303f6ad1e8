/*
 * Handles a thrown ball's 2D collisions. Hitting the object named "wheel" sticks the ball to it,
 * while hitting another ball before a win ends the game. On a wheel hit, the ball is parented to
 * the wheel, stops colliding with it and turns kinematic. If its label reads "1", the level is
 * flagged as winning and all collisions are turned off. On a ball hit, it plays lose sounds,
 * attaches a pooled particle effect and lets the ball fall under gravity.
 */
using System;
using UnityEngine;

public class BallScript : MonoBehaviour 
{
	public GameObject wheelObject;
	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.name == "wheel")
		{
			SoundUtils.PlayThrowSound();
			// Parenting makes the ball follow the wheel's rotation.
			this.transform.parent = col.gameObject.transform;
            Physics2D.IgnoreCollision(col.gameObject.GetComponent<Collider2D>(), this.GetComponent<Collider2D>(), true);
            Rigidbody2D rigidBody = this.GetComponent<Rigidbody2D>();
            if (rigidBody != null)
            { 
				rigidBody.collisionDetectionMode = CollisionDetectionMode2D.None; 
				rigidBody.isKinematic = true;
			}

            Transform ballTextObject = this.transform.Find("ballText");
            string ballText = ballTextObject.GetComponent<tk2dTextMesh>().text.ToString();

            if ("1".Equals(ballText))
            {
                GlobalConstants.LEVEL_WIN_PROGRESS = true;
                Utils.IgnoreAllCollision(true);
            }
        }
		else if (col.gameObject.tag == "ball" && !GlobalConstants.LEVEL_WIN && !GlobalConstants.LEVEL_WIN_PROGRESS)
		{
			// Reached only when neither win flag is set, so contacts after a "1" ball sticks don't
			// end the game.
			SoundUtils.StopGameBackGroundSound();
			SoundUtils.PlayGameLoseSound();

            Physics2D.IgnoreCollision(col.gameObject.GetComponent<Collider2D>(), this.GetComponent<Collider2D>(), true);

            Rigidbody2D rigidBody = this.GetComponent<Rigidbody2D>();

            GameObject ballFXHolder = null;
            // A ball with no parent uses the self effect, and a ball already parented (stuck) uses
            // the collided effect.
            if (this.transform.parent == null)
            {
                ballFXHolder = ObjectPool.ballFXSelf;
            }
            else
            {
                ballFXHolder = ObjectPool.ballFXCollided;
            }
            ballFXHolder.name = "ballFX";
            // Parented to this ball so the effect moves with it as it falls.
            ballFXHolder.transform.parent = this.transform;
            ballFXHolder.transform.position = this.transform.position;

            ParticleSystem particleSys = ballFXHolder.GetComponent<ParticleSystem>();

            ballFXHolder.SetActive(true);
            if (particleSys != null)
            {
                particleSys.Play();
            }

            // Zeroing velocity first makes the ball drop from rest.
            rigidBody.velocity = Vector2.zero;
            rigidBody.gravityScale = GlobalConstants.GRAVITY_SCALE;

            GlobalConstants.GAME_OVER = true;
		}
    }
}
