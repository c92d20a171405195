/*
 * Gives cached access to the Follower, Animator, Rigidbody, Collider and MeshRenderer on this
 * object or its children: each getter searches only while its field is null, and each setter
 * replaces the cached reference.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour {
	private Follower _follower;
	public Follower follower
	{
		get {
			if (_follower == null)
				_follower = GetComponent<Follower>();
			return _follower;
		}
		set {
			_follower = value;
		}
	}
	
	private Animator _animator;
	public Animator animator
	{
		get {
			if (_animator == null)
				_animator = GetComponentInChildren<Animator>();
			return _animator;
		}
		set {
			_animator = value;
		}
	}
	
	private Rigidbody _rigidbody;
	/// <summary>
	/// The new modifier hides Component's inherited rigidbody and collider members, so callers
	/// reach these cached lookups instead.
	/// </summary>
	public new Rigidbody rigidbody
	{
		get {
			if (_rigidbody == null)
				_rigidbody = GetComponent<Rigidbody>();
			return _rigidbody;
		}
		set {
			_rigidbody = value;
		}
	}
	
	private Collider _collider;
	public new Collider collider
	{
		get {
			if (_collider == null)
				_collider = GetComponentInChildren<Collider>();
			return _collider;
		}
		set {
			_collider = value;
		}
	}
	
	private MeshRenderer _meshRenderer;
	public MeshRenderer meshRenderer
	{
		get {
			if (_meshRenderer == null)
				_meshRenderer = GetComponentInChildren<MeshRenderer>();
			return _meshRenderer;
		}
		set {
			_meshRenderer = value;
		}
	}
}
