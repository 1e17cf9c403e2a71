/*
 * A confirmation popup for removing every picture from an image layer at once. Init snapshots the
 * controller's Image children, asks the controller for a remove command for each with its current
 * z-index, and bundles them into one ClearCmd; pictures added after Init are not included. Confirm
 * queues that single command and then reports each picture as removed, while Cancel and Close only
 * shut the popup.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyImage;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// ClearImagePromptView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ClearImagePromptView))]
    public partial class ClearImagePromptView : UserControl
    {
        ImageController imageController;
        ClearCmd clearCmd;
        List<Image> images = new List<Image>();
        public ClearImagePromptView()
        {
            InitializeComponent();
        }

        [Import]
        public ClearImagePromptViewModel ViewModel
        {
            get { return this.DataContext as ClearImagePromptViewModel; }
            set { this.DataContext = value;}
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // One ClearCmd covering all pictures is queued, rather than one command per picture,
            // before each removal is reported to the controller.
            imageController.CommandMgr.Enqueue(clearCmd);
            foreach (Image img in images)
            {
                imageController.OnRemoved(img);
            }
            // Assumes the view sits inside a Popup; closing it ends the prompt.
            this.FindParentByLogical<Popup>().IsOpen = false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.FindParentByLogical<Popup>().IsOpen = false;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.FindParentByLogical<Popup>().IsOpen = false;
        }


        /// <summary>
        /// Must run before the confirm button is clicked, since that handler uses the controller
        /// and the command built here.
        /// </summary>
        public void Init(ImageController controller)
        {
            this.imageController = controller;
            List<CommandItem> cmds = new List<CommandItem>();
            foreach (Image img in imageController.Children.OfType<Image>())
            {
                var cmd = imageController.GetRemoveCmd(img, Panel.GetZIndex(img)) as ImageAddOrRemoveCmd;
                cmds.Add(cmd);
                images.Add(img);
            }
            this.clearCmd = new ClearCmd(cmds.ToArray());
        }
    }
}
