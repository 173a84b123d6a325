/*
 * Three public methods with empty bodies, so calling any of them does nothing.
 */
using UnityEngine;

public class PetAnimation : MonoBehaviour
{
	public void FadeEnd()
	{
	}

	public void OnAttack()
	{
	}

	public void OnAttackStart()
	{
	}
}
