/*
 * Holds the state and commands every preview panel binds to: the current file, the total count,
 * flags for previous, next, zoom and rotate, and lazily built commands. Close, Previous and Next
 * forward to the shared browse handler, and Previous and Next pass the current file. Magnify,
 * Shrink and Clockwise are empty virtual hooks that a derived model overrides to act on its own
 * control. Each property setter raises PropertyChanged through Prism's NotificationObject so bound
 * controls refresh.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using ResourceBrowser.Models;
using Microsoft.Practices.Prism.ViewModel;
using System.Linq.Expressions;

namespace ResourceBrowser
{
    /// <summary>
    /// BasciViewModel类型继承自 NotificationObject，表示 所有资源文件对象的“数据容器”，本类型封装了所有资源文件中
    /// 的属性数据以及，对外提供了访问这些属性数据的 委托命令对象
    /// </summary>
    public abstract class BasicViewModel : NotificationObject
    {
        /// <summary>
        /// Protected so derived models can reach the handler too; in this class it is assigned only
        /// in the constructor and used by Close, Previous and Next.
        /// </summary>
        protected IBrowseHandler browseHandler;

        /// <summary>
        /// 属性  ResourceFile 表示资源文件对象
        /// </summary>
        private ResourceFileModel resourceFile;

        /// <summary>
        /// 属性 totalCount 表示 资源文件总数
        /// </summary>
        private int totalCount;

        /// <summary>
        /// 属性 canPrevious 表示 ，资源集合中，还有 资源文件对象，可以上一个
        /// </summary>
        private bool canPrevious;

        /// <summary>
        /// 属性  canNext 用于表示，资源集合中，还有 资源文件对象，可以点击 下一个
        /// </summary>
        private bool canNext;

        /// <summary>
        /// 属性 canMagnify 表示放大操作
        /// </summary>
        private bool canMagnify;
        /// <summary>
        /// 属性 canShrink 表示缩小操作 
        /// </summary>
        private bool canShrink;
        /// <summary>
        /// 属性 closeCommand 表示关闭命令对象
        /// </summary>
        private ICommand closeCommand;
        /// <summary>
        /// 属性 magnifyCommand 表示放大命令对象
        /// </summary>
        private ICommand magnifyCommand;
        /// <summary>
        /// 属性 shrinkCommand 表示缩小命令对象
        /// </summary>
        private ICommand shrinkCommand;
        /// <summary>
        /// 属性 previousCommand 表征上一个命令对象
        /// </summary>
        private ICommand previousCommand;
        /// <summary>
        /// 属性 nextCommand 表征下一个命令对象
        /// </summary>
        private ICommand nextCommand;

        /// <summary>
        /// 属性 canClockwise 表征 顺时针转
        /// </summary>
        private bool canClockwise;
        /// <summary>
        /// 属性 clockwiseCommand 表示顺时针命令
        /// </summary>
        private ICommand clockwiseCommand;

        /// <summary>
        /// 构造器  BasicViewModel(IBrowseHandler iBrowseHandler)
        /// </summary>
        /// <param name="iBrowseHandler">接口执行者与本依赖对象关联，可在本依赖对象中分别对接口执行者进行操作：上一个，下一个，关闭</param>
        public BasicViewModel(IBrowseHandler iBrowseHandler)
        {
            // No null check; a null handler only surfaces as a NullReferenceException when Close,
            // Previous or Next runs.
            browseHandler = iBrowseHandler;
        }

        /// <summary>
        /// ResourceFile 表示资源文件对象
        /// </summary>
        public ResourceFileModel ResourceFile
        {
            // Returns null until the factory or another caller assigns a file.
            get { return resourceFile; }
            // Unlike CanPrevious and CanNext, this setter raises PropertyChanged on every
            // assignment, even when the same file is set again, so bindings re-read it.
            set
            {
                //对  resourceFile 字段进行赋值
                resourceFile = value;
                //重新绘制
                RaisePropertyChanged(() => ResourceFile);
            }
        }

        /// <summary>
        /// 属性 TotalCount 表示 资源文件总数
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
            set
            {
                // The factory sets this after ResourceFile and compares it with
                // ResourceFile.Number; for example, 5 of 5 leaves CanNext false.
                totalCount = value;
                // The lambda lets NotificationObject take the property name from the expression,
                // so renaming the property keeps the notification in step.
                RaisePropertyChanged(() => TotalCount);
            }
        }
        /// <summary>
        /// 属性 canPrevious 表示 ，资源集合中，还有 资源文件对象，可以上一个
        /// </summary>
        public bool CanPrevious
        {
            get { return canPrevious; }
            // The equality check suppresses redundant notifications; setting false when already
            // false raises nothing.
            set
            {
                //值发生变化时，对  canPrevious  进行设置
                if (canPrevious != value)
                {
                    //对  canPrevious 字段进行赋值，来标识 资源文件集合拥有可以调用上一个命名方法的前提
                    canPrevious = value;
                    //重新绘制
                    RaisePropertyChanged(() => CanPrevious);
                }
            }
        }
        /// <summary>
        /// 属性  canNext 用于表示，资源集合中，还有 资源文件对象，可以点击 下一个
        /// </summary>
        public bool CanNext
        {
            get { return canNext; }
            // Same change-only rule as CanPrevious; when Number equals TotalCount the factory
            // leaves this false.
            set
            {
                //值发生变化时，对  canNext  进行设置
                if (canNext != value)
                {
                    //对 canNext 字段进行赋值
                    canNext = value;
                    //重新绘制
                    RaisePropertyChanged(() => CanNext);
                }
            }
        }

        /// <summary>
        /// 属性 canMagnify 表示放大操作
        /// </summary>
        public bool CanMagnify
        {
            get { return canMagnify; }
            // Raises PropertyChanged on every assignment, whether or not the value changed.
            set
            {
                canMagnify = value;
                RaisePropertyChanged(() => CanMagnify);
            }
        }

        /// <summary>
        /// 属性 canShrink 表示缩小操作 
        /// </summary>
        public bool CanShrink
        {
            get { return canShrink; }
            set
            {
                canShrink = value;
                RaisePropertyChanged(() => CanShrink);
            }
        }

        /// <summary>
        /// 属性 closeCommand 用来表示关闭按钮的绑定对象
        /// </summary>
        public ICommand CloseCommand
        {
            // Built on first read and cached, so every binding gets the same command instance.
            // DelegateCommand is given no can-execute delegate, so it always reports itself
            // executable.
            get
            {
                //当 closeCommand 未被赋予某个值时，或者 为null时
                if (closeCommand == null)
                {
                    //将 closeCommand 赋值为 新的委托命令对象
                    closeCommand = new DelegateCommand(Close);
                }
                //返回赋值后的 closeCommand 字段引用的对象
                return closeCommand;
            }
        }
        /// <summary>
        /// 关闭方法，其执行是依赖 被命令的  关闭  方法
        /// </summary>
        virtual public void Close()
        {
            //调用 browseHandler 的 Close方法
            browseHandler.Close();
        }
        /// <summary>
        /// 属性 magnifyCommand 表示图片放大操作 命令对象
        /// </summary>
        public ICommand MagnifyCommand
        {
            // The delegate binds to the virtual Magnify, so invoking the command runs a derived
            // override such as PictureViewModel's, and does nothing in the base class.
            get
            {
                //当 magnifyCommand 为 null
                if (magnifyCommand == null)
                {
                    //对 magnifyCommand 字段 初始化，其执行依赖于 放大 方法
                    magnifyCommand = new DelegateCommand(Magnify);
                }
                return magnifyCommand;
            }
        }
        /// <summary>
        /// 放大 方法
        /// </summary>
        virtual public void Magnify()
        {
            //基类中没有实现，由派生类重写来完成此操作
        }
        /// <summary>
        /// 属性 shrinkCommand 表示图片缩小操作 命令对象
        /// </summary>
        public ICommand ShrinkCommand
        {
            get
            {
                //当 shrinkCommand为null 时
                if (shrinkCommand == null)
                {
                    // As with MagnifyCommand, the delegate dispatches virtually to Shrink, which
                    // is empty unless overridden.
                    shrinkCommand = new DelegateCommand(Shrink);
                }
                return shrinkCommand;
            }
        }
        /// <summary>
        /// 方法 Shrink
        /// </summary>
        virtual public void Shrink()
        {
            //基类中没有实现，由派生类重写来完成此操作
        }

        /// <summary>
        /// 属性 PreviousCommand 点击“<” 命令容器
        /// </summary>
        public ICommand PreviousCommand
        {
            // Lazily created once. Executing it calls Previous, which passes the current
            // ResourceFile to the handler; this model keeps no index, so which file comes before
            // is left to the handler.
            get
            {
                //（1）当 PreviousCommand为null 时
                if (previousCommand == null)
                {
                    //对 PreviousCommand 进行赋值，该值 为委托命令对象，其执行依赖于 Previous方法调用
                    previousCommand = new DelegateCommand(Previous);
                }
                //（2）返回字段 PreviousCommand 中的 值
                return previousCommand;
            }
        }

        /// <summary>
        /// 方法  Previous，应用在 对 上一个 按钮的创建中 
        /// </summary>
        virtual public void Previous()
        {
            //调用 browseHandler 的 Previous
            browseHandler.Previous(ResourceFile);
        }

        /// <summary>
        /// 属性 Next 命令容器
        /// </summary>
        public ICommand NextCommand
        {
            // Cached like PreviousCommand; the same instance is returned on every read.
            get
            {
                //（1）当 NextCommand为null 时
                if (nextCommand == null)
                {
                    //对 NextCommand 进行赋值，该值 为委托命令对象，其执行依赖于 Next方法调用
                    nextCommand = new DelegateCommand(Next);
                }
                //（2）返回字段 NextCommand中的 值
                return nextCommand;
            }
        }

        /// <summary>
        /// 方法  Next，应用在 对 下一个 按钮的创建中 
        /// </summary>
        virtual public void Next()
        {
            // Passes ResourceFile as it stands when the command executes, which is null if no file
            // was ever assigned.
            browseHandler.Next(ResourceFile);
        }

        /// <summary>
        /// 属性  CanClockwise 可以顺时针
        /// </summary>
        public bool CanClockwise
        {
            get { return canClockwise; }
            // Raises on every assignment, like CanMagnify and CanShrink.
            set
            {
                canClockwise = value;
                RaisePropertyChanged(() => CanClockwise);
            }
        }

        /// <summary>
        /// 属性  ClockwiseCommand 顺时针命令对象
        /// </summary>
        public ICommand ClockwiseCommand
        {
            // The delegate reaches the virtual Clockwise, so a picture model's override calls
            // Rotate on its view while other models do nothing.
            get
            {
                //当 ClockwiseCommand 命令对象为null时
                if (clockwiseCommand == null)
                {
                    //对 ClockwiseCommand 命令对象 进行赋值
                    clockwiseCommand = new DelegateCommand(Clockwise);
                }
                //返回 ClockwiseCommand 命令对象的引用
                return clockwiseCommand;
            }
        }

        /// <summary>
        /// 方法 Clockwise，图片类型 PictureViewModel 重写本方法来实现旋转
        /// </summary>
        virtual public void Clockwise()
        {
            //在本类型中，没有 Clockwise 方法的 Body,此操作的实现，由派生类重写来完成
        }
    }//BasicViewModel 类型 声明结束
}//命名空间声明结束
