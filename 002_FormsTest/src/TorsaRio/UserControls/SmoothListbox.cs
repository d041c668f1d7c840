using System.Windows.Forms;
using TorsaRio.UserControls;
using Business.Entities;

namespace TorsaRio.UserControls
{
	/// <summary>
	/// List items implementing this are told when their selection or index changes.
	/// </summary>
	public interface IExtendedListItem
	{
        void SelectedChanged(bool isSelected);
        void PositionChanged(int index);
	}
	public delegate void ListItemClickedHandler(SmoothListbox sender, Control listItem,
		bool isSelected);
}
