/*
 * Stacks child controls of one type top to bottom, each stretched to the full width, and keeps the
 * container's height in step with them. Add, Insert and AddControls place each new control below
 * the current last one or at an index, set its TabIndex to match its list position, and subscribe
 * to its SizeChanged. When a child resizes, every control below it shifts by the same amount.
 * MoveCurrentUp and MoveCurrentDown swap the focused control with a neighbour. Every change is
 * reported through ListChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Just a list container.
	/// </summary>
	public class ListUc<T>: System.Windows.Forms.UserControl where T : System.Windows.Forms.Control
	{
		/// <summary>
		/// Display order of the children; position in this list matches TabIndex and top-to-bottom
		/// placement.
		/// </summary>
		List<T> verticalControlList = new List<T>();

		public ListUc()
		{
			// The one spare pixel stays for good: each Add grows Height by the child's height, so
			// Height is always the children's total height plus one, which control_SizeChanged
			// relies on.
			this.Height = 1;
		}

		private void MakeControlFillARow(Control control)
		{
			control.Left = 0;
			control.Width = this.ClientSize.Width;
			// Anchoring left and right keeps the row full width when the container is resized.
			control.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
		}

		private void control_SizeChanged(object sender, EventArgs e)
		{
			T control = sender as T;
			int index = verticalControlList.IndexOf(control);
			int offset;
			// For the last control only the container height changes. With Height 21 and a control
			// at top 0 that grows from 20 to 30, the offset is 0+30-21+1 = 10 and Height becomes
			// 31.
			if (index == verticalControlList.Count - 1)
			{
				offset = control.Top + control.Height - this.Height + 1;
			}
			else
			{
				int nextBottom = control.Top + control.Height;
				T nextControl = verticalControlList[index + 1];
				// The gap or overlap between the resized control's new bottom and the next
				// control's top. If the control ends at 25 and the next starts at 20, every later
				// control moves down 5.
				offset = nextBottom - nextControl.Top;

				for (int i = index + 1; i < verticalControlList.Count; i++)
				{
					T t = verticalControlList[i];
					t.Top += offset;
				}

			}
			this.Height += offset;
		}

		public void Add(T control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			MakeControlFillARow(control);

			int top;
			if (verticalControlList.Count > 0)
			{
				Control lastControl = verticalControlList[verticalControlList.Count - 1];
				top = lastControl.Top + lastControl.Height;
			}
			else
			{
				top = 0;
			}
			verticalControlList.Add(control);
			// TabIndex equals the new list position, so tabbing follows the visual order.
			control.TabIndex = verticalControlList.Count - 1;
			this.SuspendLayout();
			control.Top = top;
			this.Height += control.Height;
			this.Controls.Add(control);
			this.ResumeLayout(false);

			// Raised before the SizeChanged subscription, so listeners can reach the control
			// through GetOrderedControl at this index.
			NotifyItemAdded(verticalControlList.Count - 1);

			control.SizeChanged += new EventHandler(control_SizeChanged);

		}

		public void Insert(int index, T control)
		{
			if (index < 0 || index > verticalControlList.Count)
			{
				throw new ArgumentOutOfRangeException("index", "not good to invalid index when inserting");
			}

			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			MakeControlFillARow(control);

			// Index equal to Count means append, which Add already handles.
			if (index == verticalControlList.Count)
			{
				//to add as last in the list
				this.Add(control);
				return;
			}
			else
			{
				int top;
				if (verticalControlList.Count > 0)
				{
					T o = verticalControlList[index];
					top = o.Top;
				}
				else
				{
					top = 0;
				}

				T indexControl = verticalControlList[index];
				// The new control takes over the displaced control's TabIndex and screen position;
				// the loop below pushes each later control down by the new height and raises its
				// TabIndex by one.
				control.TabIndex = indexControl.TabIndex;
				verticalControlList.Insert(index, control);
				this.SuspendLayout();
				control.Top = top;
				this.Height += control.Height;

				for (int i = index + 1; i < verticalControlList.Count; i++)
				{
					T t = verticalControlList[i];
					t.Top += control.Height;
					t.TabIndex += 1;
				}

				this.Controls.Add(control);
				this.ResumeLayout(false);

				NotifyItemAdded(index);

				control.SizeChanged += new EventHandler(control_SizeChanged);
			}

		}

		public void AddControls(IList<T> controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}

			// An empty list changes nothing and raises no events.
			if (controls.Count == 0)
			{
				return;
			}

			// Height is summed here and applied once after the loop, inside a single layout
			// suspension, rather than per control.
			int tempHeight = this.Height;
			this.SuspendLayout();
			foreach (T control in controls)
			{
				MakeControlFillARow(control);
				int top;
				if (verticalControlList.Count > 0)
				{
					Control c = verticalControlList[verticalControlList.Count - 1];
					top = c.Top + c.Height;
				}
				else
				{
					top = 0;
				}
				verticalControlList.Add(control);
				control.TabIndex = verticalControlList.Count - 1;

				control.Top = top;
				tempHeight += control.Height;
				this.Controls.Add(control);

				NotifyItemAdded(verticalControlList.Count - 1);

				control.SizeChanged += new EventHandler(control_SizeChanged);
			}

			this.Height = tempHeight;

			this.ResumeLayout(false);

		}

		public void MoveCurrentUp()
		{
			if (ActiveControl == null)
			{
				NotifyNoItemSelected();
				return;
			}
			// If the focused control is not in the list, IndexOf gives -1 and the call reports
			// NoMove.
			int index = verticalControlList.IndexOf(ActiveControl);
			if (index > 0)
			{
				T t = ActiveControl;
				T p = verticalControlList[index - 1];
				t.Top = p.Top;
				t.TabIndex -= 1;
				// Swaps places: with p at top 0, height 10 and t at top 10, height 20, t moves to
				// 0 and p to 20.
				p.Top = t.Top + t.Height;
				p.TabIndex += 1;
				verticalControlList.RemoveAt(index);
				verticalControlList.Insert(index - 1, t);

				// Arguments are new index first, then old.
				NotifyItemMoved(index - 1, index);

			}
			else
			{
				NotifyNoItemMoved();
			}

		}

		public T ActiveControl
		{
			get
			{
				// Null when nothing is focused or the focused child is not a T.
				return base.ActiveControl as T;
			}
		}

		public void MoveCurrentDown()
		{
			if (ActiveControl == null)
			{
				NotifyNoItemSelected();
				return;
			}
			int index = verticalControlList.IndexOf(ActiveControl);
			if (index < verticalControlList.Count - 1)
			{
				T t = ActiveControl;
				T n = verticalControlList[index + 1];
				// Mirror of MoveCurrentUp: the next control takes this one's top and this one goes
				// just below it.
				n.Top = t.Top;
				n.TabIndex -= 1;
				t.Top = n.Top + n.Height;
				t.TabIndex += 1;
				verticalControlList.RemoveAt(index);
				verticalControlList.Insert(index + 1, t);

				NotifyItemMoved(index + 1, index);

			}
			else
			{
				NotifyNoItemMoved();
			}
		}

		public int IndexOf(T control)
		{
			return verticalControlList.IndexOf(control);
		}

		private void NotifyNoItemSelected()
		{
			if (ListChanged != null)
			{
				ListChanged(this, new OrderedListChangedEventArgs(OrderedListChangedType.NoItemSelected));
			}
		}

		private void NotifyItemMoved(int newIndex, int oldIndex)
		{
			if (ListChanged != null)
			{
				ListChanged(this, new OrderedListChangedEventArgs(OrderedListChangedType.ItemMoved, newIndex, oldIndex));
			}
		}

		private void NotifyNoItemMoved()
		{
			if (ListChanged != null)
			{
				ListChanged(this, new OrderedListChangedEventArgs(OrderedListChangedType.NoMove));
			}
		}

		private void NotifyItemAdded(int index)
		{
			if (ListChanged != null)
			{
				// Additions carry the same index as both new and old index.
				ListChanged(this, new OrderedListChangedEventArgs(OrderedListChangedType.ItemAdded, index, index));
			}
		}

		/// <summary>
		/// there might be middle level view which might subscribe to these events rather than directly to Contact....
		/// </summary>
		public event EventHandler<OrderedListChangedEventArgs> ListChanged;

		public T GetOrderedControl(int index)
		{
			return verticalControlList[index];
		}

		public int OrderedControlCount { get { return verticalControlList.Count; } }

	}
}
