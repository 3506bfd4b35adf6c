/*
 * One decaying camera shake, pooled by CameraManager, which polls GetShakeAmount once per frame.
 */
using UnityEngine;

public class CameraShake {
	public bool isActive;

	public float shakeAmount;

	public float shakeDuration;

	public float shakeReduction;
	
	public CameraShake () {
		this.isActive = false;
		this.shakeAmount = 0;
		this.shakeDuration = 0;
		}
	
	public void ApplyShake( float intensity, float duration ) {
		this.isActive = true;
		this.shakeAmount = intensity;
		this.shakeDuration = duration;
		
		// This decay per second brings the amount and the duration to zero together. Intensity 5
		// over 0.5 s gives 10, so after 0.1 s the amount is 4 and 0.4 s remain.
		this.shakeReduction = this.shakeAmount / this.shakeDuration;
		}
	
	public float GetShakeAmount() {
		if( this.isActive == true ) {
			shakeDuration -= Time.deltaTime;
			shakeAmount -= this.shakeReduction * Time.deltaTime;
			
			if( this.shakeDuration <= 0 || this.shakeAmount <= 0 ) {
				this.shakeDuration = 0;
				this.shakeAmount = 0;
				this.isActive = false;
				}
			
			return this.shakeAmount;
			}
		else {
			return 0;
			}
		}
	}
