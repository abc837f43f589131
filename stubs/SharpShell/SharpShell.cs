// Stand-in for the SharpShell library, which NuGet does not serve here. It holds only what
// CompressShellContextComLY uses, plus ShowMenu: the part that Explorer plays when it loads a
// context-menu extension for the selected items and asks it for its menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        Directory,
        AllFiles,
        ClassOfExtension
    }

    /// <summary>
    /// Names the items the extension is registered for; Explorer reads it at registration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
        }
    }
}

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        public IEnumerable<string> SelectedItemPaths { get; private set; } = Enumerable.Empty<string>();

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// Explorer's side: hands over the selected paths, then asks for the menu, which is null
        /// when the extension shows none for them.
        /// </summary>
        public ContextMenuStrip ShowMenu(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToList();
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
