using System;
using Crestron.SimplSharp;
using System.Collections.Generic;

namespace galvaTia
{
	/// <summary>
	/// This class matches and pairs child objects with there parent object when available.
	/// </summary>
	internal sealed class ItemTree
	{
		//The list of Parent objects
		List<IHub> _parent = new List<IHub>();
		//The list of Orphaned Children
		List<INamed> _children = new List<INamed>();

		/// <summary>
		/// Parents and children have separate locks. Any path that holds both takes the parent lock
		/// first, as in AddParent-&gt;MatchChildren and AddChild; keep that order to avoid
		/// deadlock.
		/// </summary>
		CCriticalSection _parentLck = new CCriticalSection();
		CCriticalSection _childrenLck = new CCriticalSection();
		
		public ItemTree()
		{
		}

		/// <summary>
		/// Get the number of Parents in the orphanage
		/// </summary>
		/// <returns></returns>
		public int ParentCount()
		{
			try
			{
				_parentLck.Enter();

				return _parent.Count;
			}
			finally
			{
				_parentLck.Leave();
			}
		}

		/// <summary>
		/// Get the number of Children in the orphanage
		/// </summary>
		/// <returns></returns>
		public int ChildCount()
		{
			try
			{
				_childrenLck.Enter();

				return _children.Count;
			}
			finally
			{
				_childrenLck.Leave();
			}
		}

		/// <summary>
		/// Find a parent with a given id
		/// </summary>
		/// <param name="id">The id of the Parent to search for</param>
		/// <returns></returns>
		public IHub FindParentById(string id)
		{
			try
			{
				_parentLck.Enter();

				// Parents are matched by ParentId, compared with child Id() using ordinal string
				// equality.
				return _parent.Find(x => x.ParentId() == id);
			}
			finally
			{
				_parentLck.Leave();
			}

		}

		/// <summary>
		/// Get a list of all parents
		/// </summary>
		internal IEnumerable<IHub> GetParents()
		{
			try
			{
				_parentLck.Enter();

				// A copy is returned so that callers can enumerate it without holding the lock.
				return new List<IHub>(_parent);

			}
			finally
			{
				_parentLck.Leave();
			}
		}

		/// <summary>
		/// Get a list of all children
		/// </summary>
		internal IEnumerable<INamed> GetChildren()
		{
			try
			{
				_childrenLck.Enter();

				return new List<INamed>(_children);

			}
			finally
			{
				_childrenLck.Leave();
			}
		}

		/// <summary>
		/// Add an Object (Parent or Child) to the orphanage
		/// </summary>
		public void Register(object o)
		{
			// One object may be both a hub and a child, but it may not be registered under its own
			// id.
			if (o is IHub && o is INamed)
			{
				var hub = o as IHub;
				var child = o as INamed;
				if (hub.ParentId() == child.Id())
				{
					throw new ArgumentException(string.Format("A child cannot be it's own parent! {0} (Id = '{1}')", o.GetType().Name, hub.ParentId()));
				}
			}

			bool added = false;
			// A hub that is also INamed goes through both branches, being added as a parent and
			// then offered as a child.
			if (o is IHub)
			{
				added = true;
				AddParent(o as IHub);
			}
			if (o is INamed)
			{
				added = true;
				AddChild(o as INamed);
			}
			// Anything that is neither IHub nor INamed is rejected; a null argument throws
			// NullReferenceException here.
			if (!added)
			{
				throw new ArgumentException(string.Format("The orphange can't accept {0}", o.GetType().Name));
			}
		}

		/// <summary>
		/// Add a Parent to the orphanage
		/// </summary>
		/// <param name="p"></param>
		private void AddParent(IHub p)
		{
			try
			{
				_parentLck.Enter();

				// Contains relies on Equals, so a duplicate parent throws and is not added.
				if (_parent.Contains(p))
				{
					throw new ArgumentException("The parent has already been registered");
				}

				_parent.Add(p);

				// Called while the parent lock is held, so no child can be added between the
				// parent being added and its orphans being matched.
				MatchChildren(p);

			}
			finally
			{
				_parentLck.Leave();
			}
		}

		/// <summary>
		/// Pair orphan children with parents
		/// </summary>
		/// <param name="p"></param>
		private void MatchChildren(IHub p)
		{
			try
			{
				_childrenLck.Enter();

				INamed child;
				// Loops until no orphan is left with this id, so several children waiting on one
				// hub are all linked.
				do
				{
					child = _children.Find(x => x.Id() == p.ParentId());
					if (child != null)
					{
						// If TryLink throws, the child stays in the orphan list and the rest of
						// the matching stops.
						TryLink(p, child);
						_children.Remove(child);
					}
				} while (child != null);
			}
			finally
			{
				_childrenLck.Leave();
			}
		}

		/// <summary>
		/// Add a child to the orphanage
		/// </summary>
		/// <param name="child"></param>
		private void AddChild(INamed child)
		{
			try
			{
				_parentLck.Enter();

				// A child whose parent is already known is linked at once and never stored as an
				// orphan.
				var p = _parent.Find(x => x.ParentId() == child.Id());

				if (p != null)
				{
					TryLink(p, child);
				}
				else
				{
					try
					{
						_childrenLck.Enter();

						// Duplicate orphans throw, but a child linked straight to a parent is not
						// checked for duplicates.
						if (!_children.Contains(child))
							_children.Add(child);
						else
							throw new ArgumentException("The child has already been registered");

					}
					finally
					{
						_childrenLck.Leave();
					}
				}

			}
			finally
			{
				_parentLck.Leave();
			}
		}

		/// <summary>
		/// Clear all objects from Orphanage
		/// </summary>
		public void Clear()
		{
			// The two lists are cleared one after the other under separate locks, so the orphanage
			// is not cleared as one atomic step.
			try
			{
				_parentLck.Enter();
				_parent.Clear();
			}
			finally
			{
				_parentLck.Leave();
			}

			try
			{
				_childrenLck.Enter();
				_children.Clear();
			}
			finally
			{
				_childrenLck.Leave();
			}
		}

		/// <summary>
		/// Try and link parent and child objects
		/// </summary>
		/// <param name="p">The parent</param>
		/// <param name="child">The child</param>
		private void TryLink(IHub p, INamed child)
		{
			// The parent's exact runtime type must appear in AcceptsParents; subclasses do not
			// match.
			foreach (var t in child.AcceptsParents())
			{
				if (p.GetType() == t)
				{
					p.AddItem(child);
					return;
				}
			}
			// A child with a matching id but an unaccepted parent type is an error, not a silent
			// skip.
			throw new ArgumentException(string.Format("Orphan {0} won't accept parent {1}", child.GetType().Name, p.GetType().Name));
		}
	}
}
