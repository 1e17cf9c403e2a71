using System.Collections.Generic;
using System.ComponentModel.Composition;
using Link.PhotoShare.Models;
using Microsoft.Practices.Prism.ViewModel;

namespace Link.PhotoShare
{
    [Export(typeof(PictureViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PictureViewModel : NotificationObject
    {
        #region 属性
        private List<PhotoModel> images;
        public List<PhotoModel> Images
        {
            get
            {
                return images;
            }
            protected set
            {
                images = value;
                RaisePropertyChanged(() => Images);
            }
        }

        private PhotoModel current;
        public PhotoModel Current
        {
            get
            {
                return current;
            }

            set
            {
                if (current != value)
                {
                    current = value;
                    RaisePropertyChanged(() => Current);
                }
            }
        }

        private int number;
        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                RaisePropertyChanged(() => Number);
                if (value <= 1)
                {
                    CanPrevious = false;
                }
                else
                {
                    CanPrevious = true;
                }
                if (value >= Count)
                {
                    CanNext = false;
                }
                else
                {
                    CanNext = true;
                }
                Current = Images[value - 1];
            }
        }

        private int count;
        public int Count
        {
            get
            {
                return count;
            }

            protected set
            {
                count = value;
                RaisePropertyChanged(() => Count);
            }
        }

        private bool isPenModeChecked;
        /// <summary>
        /// penMode是否被复选
        /// </summary>
        public bool IsPenModeChecked
        {
            get
            {
                return isPenModeChecked;
            }
            set
            {
                isPenModeChecked = value;
                RaisePropertyChanged(() => IsPenModeChecked);
            }
        }

        private bool isPicModeChecked;
        /// <summary>
        /// picMode是否被复选
        /// </summary>
        public bool IsPicModeChecked
        {
            get
            {
                return isPicModeChecked;
            }
            set
            {
                isPicModeChecked = value;
                RaisePropertyChanged(() => IsPicModeChecked);
            }
        }

        private bool canPrevious;
        public bool CanPrevious
        {
            get
            {
                return canPrevious;
            }
            protected set
            {
                if (canPrevious != value)
                {
                    canPrevious = value;
                    RaisePropertyChanged(() => CanPrevious);
                }
                
            }
        }
        private bool canNext;
        public bool CanNext
        {
            get
            {
                return canNext;
            }
            protected set
            {
                if (canNext != value)
                {
                    canNext = value;
                    RaisePropertyChanged(() => CanNext);
                }
                
            }
        }
        #endregion

        #region Ink Drawing Data
        /// <summary>
        /// one image is a InkDrawing
        /// </summary>
        private Dictionary<int, InkDrawing> photoInks;
        private InkDrawing photoCurrentInk;
        public InkDrawing PhotoCurrentInk
        {
            get
            {
                return photoCurrentInk;
            }
            protected set
            {
                photoCurrentInk = value;
                RaisePropertyChanged(() => PhotoCurrentInk);
            }
        }

        private int currentNumber;
        public int CurrentNumber
        {
            get
            {
                return currentNumber;
            }
            protected set
            {
                currentNumber = value;
                RaisePropertyChanged(() => CurrentNumber);
            }
        }

        public InkDrawing Get(int number)
        {
            if (photoInks.ContainsKey(number))
            {
                return photoInks[number];
            }
            else
            {
                return null;
            }
        }

        public void Init(int number, int count)
        {
            PhotoCurrentInk = null;
            InkDrawing ink = new InkDrawing();
            foreach (var photoInk in photoInks)
            {
                if (photoInk.Key == count)
                {
                    return;
                }
            }
            photoInks.Add(count, ink);
            PhotoCurrentInk = ink;
            CurrentNumber = number;
        }

        public void SetIndex(int number)
        {
            if (photoInks.ContainsKey(number))
            {
                InkDrawing temp = photoInks[number];
                if (PhotoCurrentInk != temp)
                {
                    PhotoCurrentInk = temp;
                    CurrentNumber = number;
                }
                
            }
        }

        public void ClearPhotoInks()
        {
            photoInks.Clear();
        }


        #endregion



        #region Ink Drawing Color
        private bool isBlack;
        /// <summary>
        /// black pen是否被复选
        /// </summary>
        public bool IsBlack
        {
            get
            {
                return isBlack;
            }
            set
            {
                isBlack = value;
                RaisePropertyChanged(() => IsBlack);
            }
        }
        private bool isYellow;
        /// <summary>
        /// yellow pen是否被复选
        /// </summary>
        public bool IsYellow
        {
            get
            {
                return isYellow;
            }
            set
            {
                isYellow = value;
                RaisePropertyChanged(() => IsYellow);
            }
        }
        private bool isBlue;
        /// <summary>
        /// blue pen是否被复选
        /// </summary>
        public bool IsBlue
        {
            get
            {
                return isBlue;
            }
            set
            {
                isBlue = value;
                RaisePropertyChanged(() => IsBlue);
            }
        }
        private bool isRed;
        /// <summary>
        /// red pen是否被复选
        /// </summary>
        public bool IsRed
        {
            get
            {
                return isRed;
            }
            set
            {
                isRed = value;
                RaisePropertyChanged(() => IsRed);
            }
        }
        private bool isGreen;
        /// <summary>
        /// green pen是否被复选
        /// </summary>
        public bool IsGreen
        {
            get
            {
                return isGreen;
            }
            set
            {
                isGreen = value;
                RaisePropertyChanged(() => IsGreen);
            }
        }

        #endregion

        #region ctor
        public PictureViewModel()
        {
            photoInks = new Dictionary<int, InkDrawing>();
            IsRed = true;
        }
        //Load image including images number
        public void InitData(List<PhotoModel> datas)
        {
            Images = datas;
            Count = Images == null ? 0 : Images.Count;
            Number = 1;
        }
        #endregion
    }

}
