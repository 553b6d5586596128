/*
 * Implements ITransform by forwarding to three delegates, or to protected virtual methods that
 * subclasses override. The explicit interface members route every call through those virtuals and
 * ignore the world flag.
 */
using UnityEngine;
using System;

/// <summary>
/// Базовый класс для всех проецирований.
/// </summary>
public class TransformBase : ITransform {
	Func<Vector3> m_GetPosition;
	Func<Quaternion> m_GetRotation;
	Func<Transform> m_GetTransform;

	/// <summary>
	/// Leaves the delegates null, so a subclass built with this constructor must override both
	/// InnerGetInfo and GetPoint.
	/// </summary>
	public TransformBase() {
	}

	public TransformBase(Func<Vector3> getPosition, Func<Quaternion> getRotation, Func<Transform> getTransform) {
		m_GetPosition = getPosition;
		m_GetRotation = getRotation;
		m_GetTransform = getTransform;
	}

	void IPoint<Transform>.GetInfo(out Vector3 pos, out Quaternion rot, bool world) {
		InnerGetInfo (out pos, out rot);
	}

	protected virtual void InnerGetInfo(out Vector3 pos, out Quaternion rot) {
		pos = m_GetPosition ();
		rot = m_GetRotation ();
	}

	protected virtual Transform GetPoint() {
		return m_GetTransform ();
	}

	Transform IPoint<Transform>.GetPoint() {
		return GetPoint ();
	}
}
