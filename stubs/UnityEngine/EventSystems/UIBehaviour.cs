// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: base of the UI components, with the life-cycle messages as overridable methods.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}
}
