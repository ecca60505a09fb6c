// Stand-in for Syncfusion.SfRotator.XForms (SfRotator, SelectedIndexChangedEventArgs and the
// enums its XAML sets): a ContentView that shows, under the licence notice, the item at
// SelectedIndex made from ItemTemplate (BindingContext = the item) and a Label "k of n". Setting
// SelectedIndex keeps it within the items (or wraps it round with EnableLooping) and raises
// SelectedIndexChanged. The properties set from XAML are bindable; the dot and direction settings
// are only kept.
using System;
using System.Collections;

using Syncfusion.Licensing;

using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    /// <summary>
    /// Dot colours, dot placement and NavigationDirection are only stored in this stub, while the
    /// real Syncfusion rotator uses them to draw its navigation dots and pick the swipe direction.
    /// Here the person sees a "k of n" label instead of dots.
    /// </summary>
    public class SfRotator : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfRotator), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfRotator)bindable).ShowSelected());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfRotator), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfRotator)bindable).ShowSelected());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfRotator), 0, BindingMode.TwoWay,
                coerceValue: (bindable, value) => ((SfRotator)bindable).CoerceIndex((int)value),
                propertyChanged: (bindable, oldValue, newValue) => ((SfRotator)bindable).OnSelectedIndexChanged((int)newValue));

        public static readonly BindableProperty EnableLoopingProperty =
            BindableProperty.Create(nameof(EnableLooping), typeof(bool), typeof(SfRotator), false);

        public static readonly BindableProperty NavigationDirectionProperty =
            BindableProperty.Create(nameof(NavigationDirection), typeof(NavigationDirection), typeof(SfRotator), NavigationDirection.Horizontal);

        public static readonly BindableProperty DotPlacementProperty =
            BindableProperty.Create(nameof(DotPlacement), typeof(DotsPlacement), typeof(SfRotator), DotsPlacement.Default);

        public static readonly BindableProperty DotsBorderColorProperty =
            BindableProperty.Create(nameof(DotsBorderColor), typeof(Color), typeof(SfRotator), Color.Default);

        public static readonly BindableProperty SelectedDotColorProperty =
            BindableProperty.Create(nameof(SelectedDotColor), typeof(Color), typeof(SfRotator), Color.Default);

        public static readonly BindableProperty UnselectedDotColorProperty =
            BindableProperty.Create(nameof(UnselectedDotColor), typeof(Color), typeof(SfRotator), Color.Default);

        readonly ContentView itemHolder;
        readonly Label positionLabel;

        public SfRotator()
        {
            itemHolder = new ContentView();
            positionLabel = new Label();
            var layout = new StackLayout { Spacing = 0 };
            Label notice = LicenseState.CreateNotice();
            if (notice != null)
            {
                layout.Children.Add(notice);
            }
            layout.Children.Add(itemHolder);
            layout.Children.Add(positionLabel);
            Content = layout;
        }

        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public bool EnableLooping
        {
            get { return (bool)GetValue(EnableLoopingProperty); }
            set { SetValue(EnableLoopingProperty, value); }
        }

        public NavigationDirection NavigationDirection
        {
            get { return (NavigationDirection)GetValue(NavigationDirectionProperty); }
            set { SetValue(NavigationDirectionProperty, value); }
        }

        public DotsPlacement DotPlacement
        {
            get { return (DotsPlacement)GetValue(DotPlacementProperty); }
            set { SetValue(DotPlacementProperty, value); }
        }

        public Color DotsBorderColor
        {
            get { return (Color)GetValue(DotsBorderColorProperty); }
            set { SetValue(DotsBorderColorProperty, value); }
        }

        public Color SelectedDotColor
        {
            get { return (Color)GetValue(SelectedDotColorProperty); }
            set { SetValue(SelectedDotColorProperty, value); }
        }

        public Color UnselectedDotColor
        {
            get { return (Color)GetValue(UnselectedDotColorProperty); }
            set { SetValue(UnselectedDotColorProperty, value); }
        }

        int CountItems()
        {
            int count = 0;
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    count++;
                }
            }
            return count;
        }

        object ItemAt(int index)
        {
            int position = 0;
            foreach (object item in ItemsSource)
            {
                if (position == index)
                {
                    return item;
                }
                position++;
            }
            return null;
        }

        // Past either end the index stops at the first or last item, or wraps round when looping.
        int CoerceIndex(int index)
        {
            int count = CountItems();
            if (count == 0)
            {
                return index;
            }
            if (EnableLooping)
            {
                return ((index % count) + count) % count;
            }
            return Math.Max(0, Math.Min(count - 1, index));
        }

        void OnSelectedIndexChanged(int index)
        {
            ShowSelected();
            SelectedIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs(index));
        }

        void ShowSelected()
        {
            int count = CountItems();
            int index = SelectedIndex;
            if (count == 0 || index < 0 || index >= count)
            {
                itemHolder.Content = null;
                positionLabel.Text = string.Empty;
                return;
            }

            object item = ItemAt(index);
            View view = null;
            if (ItemTemplate != null)
            {
                object content = ItemTemplate.CreateContent();
                var viewCell = content as ViewCell;
                view = viewCell != null ? viewCell.View : content as View;
            }
            if (view == null)
            {
                view = new Label { Text = item == null ? string.Empty : item.ToString() };
            }
            view.BindingContext = item;
            itemHolder.Content = view;
            positionLabel.Text = string.Format("{0} of {1}", index + 1, count);
        }
    }

    public class SelectedIndexChangedEventArgs : EventArgs
    {
        internal SelectedIndexChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    public enum NavigationDirection
    {
        Horizontal
    }

    public enum DotsPlacement
    {
        Default
    }
}
