using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.DrawingController
{
    public delegate void OnShapeSelectedEventHandler(BaseController baseController, FrameworkElement fe);

    /// <summary>
    /// One kind of element on a board: draws it from the board's mouse events, keeps the elements
    /// it put on the board and makes the commands that remove them.
    /// </summary>
    public abstract class BaseController
    {
        protected DrawingboardContext context;
        // The elements of this controller now on the board.
        protected List<FrameworkElement> fes = new List<FrameworkElement>();

        protected BaseController(DrawingboardContext drawingContext, FrameworkElement parent,
            UIElementCollection children, CommandStack commandManager)
        {
            context = drawingContext;
            Parent = parent;
            Children = children;
            CommandMgr = commandManager;
        }

        public event OnShapeSelectedEventHandler OnShapeSelectedEvent;

        /// <summary>
        /// The board the positions are measured on.
        /// </summary>
        public FrameworkElement Parent { get; private set; }

        /// <summary>
        /// The board's children, shared by every controller.
        /// </summary>
        public UIElementCollection Children { get; private set; }

        public CommandStack CommandMgr { get; private set; }

        public virtual void OnMouseLeftButtonDown(Point pt, MouseButtonEventArgs e)
        {
        }

        public virtual void OnMouseMove(Point pt, MouseEventArgs e)
        {
        }

        public virtual void OnMouseLeftButtonUp(Point pt, MouseButtonEventArgs e)
        {
        }

        public abstract CommandItem GetRemoveCmd(FrameworkElement fe, int zIndex);

        /// <summary>
        /// Puts the element on the board at the z-index (it may be there already, as a shape
        /// being drawn is).
        /// </summary>
        public virtual void OnAdded(FrameworkElement fe, int zIndex)
        {
            if (!Children.Contains(fe))
                Children.Add(fe);
            Panel.SetZIndex(fe, zIndex);
            if (!fes.Contains(fe))
                fes.Add(fe);
        }

        /// <summary>
        /// Takes the element and its selection adorners off the board.
        /// </summary>
        public virtual void OnRemoved(FrameworkElement fe)
        {
            var layer = AdornerLayer.GetAdornerLayer(fe);
            if (layer != null)
            {
                var adorners = layer.GetAdorners(fe);
                if (adorners != null)
                {
                    foreach (var adorner in adorners)
                        layer.Remove(adorner);
                }
            }
            if (Children.Contains(fe))
                Children.Remove(fe);
            fes.Remove(fe);
        }

        public void OnShapeSelected(FrameworkElement fe)
        {
            if (OnShapeSelectedEvent != null)
                OnShapeSelectedEvent(this, fe);
        }

        /// <summary>
        /// A remove command for each element of this controller on the board, with its z-index.
        /// Two elements may share a z-index, so this is a list of pairs.
        /// </summary>
        public List<KeyValuePair<int, CommandItem>> GetAllRemoveCmd()
        {
            var cmds = new List<KeyValuePair<int, CommandItem>>();
            foreach (var fe in fes)
            {
                if (Children.Contains(fe))
                {
                    int zIndex = Panel.GetZIndex(fe);
                    cmds.Add(new KeyValuePair<int, CommandItem>(zIndex, GetRemoveCmd(fe, zIndex)));
                }
            }
            return cmds;
        }

        /// <summary>
        /// Forgets every element, after the board's children were cleared.
        /// </summary>
        public void Clear()
        {
            fes.Clear();
        }
    }
}
