using CalvoTra.DuelingBlades.Tutorial.Click;

namespace CalvoTra.DuelingBlades.Tutorial
{
	/// <summary>
	/// Base for tutorial states, exposing its template's name and data to the tutorial manager.
	/// Start and Cleanup do nothing by default; subclasses override what they need.
	/// </summary>
	public abstract class TutorialStateImpl<T> : TutorialState where T : ActionTemplate
	{
		protected readonly T template;

		protected TutorialStateImpl(T template)
		{
			this.template = template;
		}

		public string StateName
		{
			get { return template.TutorialStateName; }
		}

		public ActionTemplate ActionTemplate
		{
			get { return template; }
		}

		public virtual void Start()
		{
		}

		public virtual void Cleanup()
		{
		}

		/// <summary>
		/// Shows the arrows that point at what the step is about.
		/// </summary>
		protected void CreateArrows(ArrowEntity[] arrowEntities)
		{
			foreach (ArrowEntity arrowEntity in arrowEntities)
			{
				arrowEntity.CreateArrow();
			}
		}

		protected void DestroyArrows(ArrowEntity[] arrowEntities)
		{
			foreach (ArrowEntity arrowEntity in arrowEntities)
			{
				arrowEntity.DestroyArrow();
			}
		}
	}
}
