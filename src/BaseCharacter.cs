/*
 * Base for character objects: Awake caches the required Animator, and the cloth methods swap the
 * texture on the main model and on an optional second model.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BaseCharacter : DispatcherObject {

	/////////////////////////////////////////////
	// public variables
	/////////////////////////////////////////////

	public GameObject MainModel;
	public GameObject SubModel;

	/////////////////////////////////////////////
	// private variables
	/////////////////////////////////////////////

	protected Animator m_animator;

	/////////////////////////////////////////////
	// unity event methods
	/////////////////////////////////////////////

	public override void Awake() {

		base.Awake();

		m_animator = transform.GetComponent<Animator>();

		// 게임상태에 영향이 가지 않도록 animator.speed로 조절함.
		m_animator.speed = 1;

	}

	public virtual void Start() {

	}

	public virtual void Update() {
	
	}

	/////////////////////////////////////////////
	// public methods
	/////////////////////////////////////////////

	public void SetMainCloth(Texture _clothTexture) {
		// MainModel must be assigned; unlike SetSubCloth, there is no null check here.
		MainModel.renderer.material.SetTexture(0, _clothTexture);
	}

	public void SetSubCloth(Texture _clothTexture)
	{
		if (SubModel != null)
		{
			SubModel.renderer.material.SetTexture(0, _clothTexture);
		}
	}

	public bool HasSubModel() {

		return (SubModel != null);
	}

	public virtual void DestoryCharacter()
	{
		// Destroys the whole GameObject, models included; subclasses can override this to add
		// their own cleanup.
		Destroy(this.gameObject);
	}
}
