// Stand-in for Unity's UnityEngine.UI.ScrollRect: dragging moves the content, which then glides on with its velocity, slowing down; no layout bounds are known, so positions are not clamped.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		// Velocity left after one second of gliding, as Unity's default deceleration rate.
		const float DecelerationRate = 0.135f;

		[SerializeField]
		RectTransform m_Content;
		MovementType movement = MovementType.Elastic;
		Vector2 glide;
		Vector2 normalized = new Vector2(0f, 1f);
		ScrollRectEvent changed = new ScrollRectEvent();
		bool dragging;
		Vector2 pointerStart;
		Vector2 contentStart;
		Vector2 previousPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public MovementType movementType
		{
			get { return movement; }
			set { movement = value; }
		}

		public Vector2 velocity
		{
			get { return glide; }
			set { glide = value; }
		}

		// Held as set (0 = left/bottom, 1 = right/top): without a layout the content's extent is unknown.
		public float horizontalNormalizedPosition
		{
			get { return normalized.x; }
			set { SetNormalized(new Vector2(value, normalized.y)); }
		}

		public float verticalNormalizedPosition
		{
			get { return normalized.y; }
			set { SetNormalized(new Vector2(normalized.x, value)); }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		void SetNormalized(Vector2 value)
		{
			if (normalized == value)
			{
				return;
			}
			normalized = value;
			glide = Vector2.zero;
			onValueChanged.Invoke(normalized);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive() || content == null)
			{
				return;
			}
			dragging = true;
			pointerStart = eventData.position;
			contentStart = content.anchoredPosition;
			previousPosition = contentStart;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || !IsActive() || content == null)
			{
				return;
			}
			content.anchoredPosition = contentStart + (eventData.position - pointerStart);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			dragging = false;
		}

		// While dragged the velocity follows the content's movement; released, the content glides on with it.
		protected virtual void LateUpdate()
		{
			if (content == null)
			{
				return;
			}
			float dt = Time.deltaTime;
			Vector2 position = content.anchoredPosition;
			if (dragging)
			{
				if (dt > 0f)
				{
					glide = Vector2.Lerp(glide, (position - previousPosition) / dt, dt * 10f);
				}
			}
			else if (glide != Vector2.zero)
			{
				position += glide * dt;
				content.anchoredPosition = position;
				glide *= Mathf.Pow(DecelerationRate, dt);
				if (glide.magnitude < 1f)
				{
					glide = Vector2.zero;
				}
			}
			if (position != previousPosition)
			{
				previousPosition = position;
				onValueChanged.Invoke(normalized);
			}
		}
	}
}
