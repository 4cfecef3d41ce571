/*
 * Builds one touch-enabled Image for each picture set and one MediaElement for each media URI from
 * the view model, placing them on LayoutRoot and recording them in elementList, where each
 * element's position equals its Tag. Clicking an element stores its Tag in the shared tag field.
 * The left and right arrow handlers then use that field either to step the image list box or to
 * seek the matching media by 20 seconds. Selecting in listBox1 raises the chosen element above the
 * rest and widens it, and the mouse wheel widens or narrows the element under it.
 * MainPageViewModel loads its data from three XML files, and StringParser splits one multi-line
 * entry into its lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using MultiTouch.Behaviors.Silverlight4;


namespace MultiTouch.Behaviors.Silverlight4.TouchPPT
{
    public partial class MainPage : UserControl
    {

        /// <summary>
        /// Holds the images first (indices 0 to Count-1), then the media elements, so an element's
        /// index here equals its Tag. listBox1's selected index is used directly as an index into
        /// this list.
        /// </summary>
        private List<FrameworkElement> elementList;
        /// <summary>
        /// Media in creation order; mediaList[i] has Tag Count + i, which is how the arrow handlers
        /// map tag back to a media element.
        /// </summary>
        private List<MediaElement> mediaList;
        /// <summary>
        /// Tag of the last clicked element; starts at 0, so before any click the arrows act on the
        /// first picture set if one exists.
        /// </summary>
        private int tag;
        private Random random;
        public MainPage()
        {
            elementList = new List<FrameworkElement>();
            mediaList = new List<MediaElement>();
            random = new Random();

            InitializeComponent();

            // The DataContext is set before the loop so the bindings created below resolve against
            // this view model; its constructor reads the XML files synchronously.
            this.DataContext = new MainPageViewModel();
            int count = ((MainPageViewModel)DataContext).Count;
            
            // Build Template Visual Elements and Add to Canvas
            for(int i = 0; i < count; i++)
            {
                Image image = new Image();
                image.Name = "image" + i.ToString();
                var binding = new System.Windows.Data.Binding();
                // For i = 2 the path is "SelectedPictures[2]", so image i shows the current
                // picture of set i.
                string path = string.Concat("SelectedPictures[", i.ToString(),"]");
                binding.Path = new PropertyPath(path);
                image.SetBinding(Image.SourceProperty, binding);
                image.Width = 200;
                image.MouseLeftButtonDown += FrameworkElement_MouseLeftButtonDown;
                image.MouseWheel += FrameworkElement_MouseWheel;
                // The Tag equals this image's index in elementList.
                image.Tag = i;
                // Grab the BehaviorCollection from Image (all elements have one)
                BehaviorCollection bc = Interaction.GetBehaviors(image);
                // Create a MultiTouchBehavior instance
                MultiTouchBehavior mtb = new MultiTouchBehavior();
                mtb.AreFingersVisible = true;
                mtb.MinimumScale = 20;
                mtb.MaximumScale = 200;
                // Now add the behavior
                bc.Add(mtb);
                
                image.SetValue(Interaction.BehaviorsProperty, bc);

                LayoutRoot.Children.Add(image);
                elementList.Add(image);
            }

            foreach(string uriString in ((MainPageViewModel)DataContext).MediaList)
            {
                MediaElement mediaElement = new MediaElement();
                // Numbering continues after the images, so with 3 images the first media element
                // is named "media3" and tagged 3.
                mediaElement.Name="media" + elementList.Count.ToString();
                mediaElement.Source = new Uri(uriString);
                mediaElement.Width = 200;
                mediaElement.MouseLeftButtonDown += FrameworkElement_MouseLeftButtonDown;
                // This is added after the general handler, which mutes every media element; this
                // handler then unmutes and plays the clicked one.
                mediaElement.MouseLeftButtonDown += MediaElement_MouseLeftButtonDown;
                mediaElement.MouseWheel += FrameworkElement_MouseWheel;
                mediaElement.Tag = elementList.Count;
                mediaElement.Volume = 1.0;
                BehaviorCollection  bc = Interaction.GetBehaviors(mediaElement);
                MultiTouchBehavior mtb = new MultiTouchBehavior();
                mtb.AreFingersVisible = true;
                mtb.MinimumScale = 20;
                mtb.MaximumScale = 200;
                bc.Add(mtb);
                mediaElement.SetValue(Interaction.BehaviorsProperty, bc);
                LayoutRoot.Children.Add(mediaElement);
                elementList.Add(mediaElement);
                mediaList.Add(mediaElement);
            }

            // Only the first media element starts audible.
            if (mediaList.Count > 0)
            {
                mediaList[0].IsMuted = false;
                for (int i = 1; i < mediaList.Count; i++)
                {
                    mediaList[i].IsMuted = true;
                }
            }

            // Initial placement waits for Loaded so the behaviors are attached before they are
            // asked to move.
            Loaded += (s, a) =>
            {
                ResetElements();
            };
        }

        private void image_left_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int count = ((MainPageViewModel)DataContext).Count;
            if (tag >= 0 && tag < count)
            {
                // Steps back with wrap-around; with 5 items and selection 0, (0 - 1 + 5) % 5 = 4.
                imageListBox.SelectedIndex = (imageListBox.SelectedIndex - 1 + imageListBox.Items.Count) % imageListBox.Items.Count;
            }
            else if (tag >= count && tag < elementList.Count)
            {
                // Converts the tag into a mediaList index, the reverse of how media tags were
                // assigned.
                int i = tag - count;
                if (mediaList[i].CanSeek)
                {
                    mediaList[i].Position = mediaList[i].Position.Subtract(TimeSpan.FromSeconds(20.0));
                    mediaList[i].Play();
                }
            }
        }

        private void image_right_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int count = ((MainPageViewModel)DataContext).Count;
            if (tag >= 0 && tag < count)
            {
                // Steps forward with wrap-around; with 5 items, selection 4 becomes 0.
                imageListBox.SelectedIndex = (imageListBox.SelectedIndex + 1) % imageListBox.Items.Count;
            }
            else if (tag >= count && tag < elementList.Count)
            {
                int i = tag - count;
                if (mediaList[i].CanSeek)
                {
                    mediaList[i].Position = mediaList[i].Position.Add(TimeSpan.FromSeconds(20.0));
                    mediaList[i].Play();
                }
            }
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBox1.SelectedIndex >= 0 && listBox1.SelectedIndex < elementList.Count)
            {
                // The search starts at 0, so the selected element always gets a z-index of at
                // least 1 and ends above every other element.
                int max_z = 0;
                foreach (FrameworkElement fe in elementList)
                {
                    int z = Canvas.GetZIndex(fe);
                    if (z > max_z)
                        max_z = z;
                }

                var element = elementList[listBox1.SelectedIndex];
                Canvas.SetZIndex(element, max_z + 1);
                // Uses the default increment of 240, so each selection widens the element by 240
                // over two seconds.
                Create_And_Run_Animation(sender, e, element);
            }
        }

        private void image_ring_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetElements();
        }

        private void ResetElements()
        {
            // Random rotation offset from 0 to 359 degrees, because Next() is never negative.
            int offset = random.Next() % 360;
            int count = elementList.Count;
            for (int i = 0; i < count; i++)
            {
                // Only elements that carry a MultiTouchBehavior are repositioned.
                IEnumerable<MultiTouchBehavior> q = from b in Interaction.GetBehaviors(elementList[i]) where b is MultiTouchBehavior select b as MultiTouchBehavior;
                if (q.ToList().Count > 0)
                {
                    double angle = 2 * Math.PI * i / count;
                    // Places elements evenly on an ellipse centred at (900, 500) with radii 400
                    // and 200. For count 4 and i = 1 the angle is π/2, giving (900, 700) and a
                    // rotation of offset + 90.
                    double x = 900 + 400 * Math.Cos(angle);
                    double y = 500 + 200 * Math.Sin(angle);
                    q.First().Move(new Point(x, y), offset + (double)(360 * i) / count, 150);
                }
            }
        }

        private void FrameworkElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // Tag is stored as an object, so it is parsed back to an int through its string form.
            tag = int.Parse(element.Tag.ToString());
            if (tag >= 0 && tag < listBox1.Items.Count)
            {
                listBox1.SelectedIndex = tag;
                MainPageViewModel mp = (MainPageViewModel)DataContext;
                if (tag < mp.Count)
                {
                    // The view model's setter ignores values that are unchanged or out of range.
                    mp.SelectedPictureIndex = tag;
                    label1.Content = "Image " + mp.SelectedPictureIndex.ToString();
                }
                else
                {
                    label1.Content = "Media " + (tag - mp.Count).ToString();
                }
            }

            label2.Content = element.Tag;

            // Mutes every media element and, when the checkbox is checked, pauses them all. For a
            // clicked media element, MediaElement_MouseLeftButtonDown then unmutes it and resumes
            // it.
            foreach (MediaElement m in mediaList)
            {
                if (!m.IsMuted)
                {
                    m.IsMuted = true;
                }
                if (checkBox1.IsChecked == true)
                {
                    m.Pause();
                }
            }
        }

        private void MediaElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            if (media.IsMuted)
            {
                media.IsMuted = false;
            }

            // At the end of playback, Stop returns to the start so that Play replays from the
            // beginning.
            if (media.Position == media.NaturalDuration)
            {
                media.Stop();
            }

            media.Play();
        }

        private void Create_And_Run_Animation(object sender, EventArgs e, FrameworkElement element, double increment = 240)
        {
            // Growth always runs, but shrinking only runs when the width exceeds the step. For
            // example, width 200 with a wheel delta of -120 gives an increment of -240, so nothing
            // happens.
            if(increment > 0 || element.Width > Math.Abs(increment))
            {
                Duration duration = new Duration(TimeSpan.FromSeconds(2.0));
                DoubleAnimation add_width = new DoubleAnimation();
                add_width.Duration = duration;

                Storyboard storyboard = new Storyboard();
                storyboard.Duration = duration;
                storyboard.Children.Add(add_width);
                Storyboard.SetTarget(add_width, element);
                Storyboard.SetTargetProperty(add_width, new PropertyPath("(FrameworkElement.Width)"));
                // By is relative to the width when the storyboard begins, so repeated runs
                // accumulate.
                add_width.By = increment;
                
                LayoutRoot.Resources.Add("unique_id_" + random.Next(), storyboard);
                storyboard.Begin();
            }
        }
        private void LayoutRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The tab control fills the layout height minus 150 pixels.
            tabControl1.Height = e.NewSize.Height - 150;
        }

        private void FrameworkElement_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel delta is doubled, so a delta of 120 widens the element by 240.
            Create_And_Run_Animation(sender, e, (FrameworkElement)sender, e.Delta*2);
        }
    }


    /// <summary>
    /// Loads the catalogue, media URIs and picture sets at construction and exposes the selected
    /// set and the current picture of each set for binding.
    /// </summary>
    public class MainPageViewModel : INotifyPropertyChanged
    {
        private string _catalogueFile = "catalogue.xml";
        private string _imageFile = "images.xml";
        private string _mediaFile = "media.xml";
        private List<string> _catalogue = new List<string>();
        private List<string> _mediaList = new List<string>();
        private List<System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Imaging.BitmapImage>> _picturesCollection = new List<System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Imaging.BitmapImage>>();
        private int _selectedPictureIndex;
        private List<System.Windows.Media.Imaging.BitmapImage> _selectedPictures = new List<System.Windows.Media.Imaging.BitmapImage>();

        public MainPageViewModel()
        {
            // Relative file name; each element named "string" anywhere in the document adds its
            // non-empty inner content, and ReadInnerXml moves past the element so the loop
            // continues after it.
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(_catalogueFile))
            {
                reader.MoveToContent();
                while (reader.ReadToFollowing("string"))
                {
                    string entry = reader.ReadInnerXml();
                    if (entry.Length > 0)
                    {
                        _catalogue.Add(entry);
                    }
                }
            }

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(_mediaFile))
            {
                reader.MoveToContent();
                while (reader.ReadToFollowing("string"))
                {
                    string entry = reader.ReadInnerXml();
                    if (entry.Length > 0)
                    {
                        _mediaList.Add(entry);
                    }
                }
            }

            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(_imageFile))
            {
                reader.MoveToContent();
                while (reader.ReadToFollowing("string"))
                {
                    string entry = reader.ReadInnerXml();
                    if (entry.Length > 0)
                    {
                        // Each entry holds one picture URI per line; each line must be an absolute
                        // URI, or the Uri constructor throws.
                        var imageUriList = StringParser.ParseStringIntoList(entry);

                        if (imageUriList != null && imageUriList.Count > 0)
                        {
                            var collection = new System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Imaging.BitmapImage>();
                            foreach (string uri in imageUriList)
                            {
                                collection.Add(new System.Windows.Media.Imaging.BitmapImage(new Uri(uri)));
                            }
                            // Entries with no lines are skipped, so Count counts only non-empty
                            // picture sets.
                            _picturesCollection.Add(collection);
                        }
                    }
                }
            }

            for (int i = 0; i < _picturesCollection.Count; i++)
            {
                // The first picture of each set becomes its initial current picture, aligned by
                // index with _picturesCollection.
                _selectedPictures.Add(_picturesCollection[i].FirstOrDefault());
            }
        }

        public int Count
        {
            get { return _picturesCollection.Count; }
        }
        public List<string> Catalogue
        {
            get { return _catalogue; }
        }
        public List<string> MediaList
        {
            get { return _mediaList; }
        }
        public int SelectedPictureIndex
        {
            get { return _selectedPictureIndex; }
            set
            {
                if (_selectedPictureIndex != value)
                {
                    // Out-of-range values are ignored silently. SelectedPictureCollection is also
                    // announced because it is derived from this index.
                    if (value >= 0 && value < Count)
                    {
                        _selectedPictureIndex = value;
                        RaisePropertyChanged("SelectedPictureIndex");
                        RaisePropertyChanged("SelectedPictureCollection");
                    }
                }
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<System.Windows.Media.Imaging.BitmapImage> SelectedPictureCollection
        {
            // Relies on the setter keeping the index within _picturesCollection.
            get { return _picturesCollection[_selectedPictureIndex]; }
        }
        public List<System.Windows.Media.Imaging.BitmapImage> SelectedPictures
        {
            get { return _selectedPictures; }
        }
        public System.Windows.Media.Imaging.BitmapImage SelectedPictureByIndex
        {
            get
            {
                // Returns null rather than throwing when the index is outside the list.
                if (_selectedPictureIndex >= 0 && _selectedPictureIndex < _selectedPictures.Count)
                {
                    return _selectedPictures[SelectedPictureIndex];
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    _selectedPictures[_selectedPictureIndex] = value;
                }
                else
                {
                    // Assigning null resets the current set to its first picture.
                    _selectedPictures[_selectedPictureIndex] = _picturesCollection[_selectedPictureIndex].FirstOrDefault();
                }
                RaisePropertyChanged("SelectedPictureByIndex");
                // SelectedPictures is announced too, so that index-path bindings such as
                // "SelectedPictures[i]" re-read their item.
                RaisePropertyChanged("SelectedPictures");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
    }
    
    public class StringParser
    {
        /// <summary>
        /// Splits on any line break that StringReader.ReadLine recognises, without trimming. An
        /// empty string gives an empty list, and a trailing newline adds no extra entry, so
        /// "a\nb\n" gives ["a", "b"].
        /// </summary>
        public static List<string> ParseStringIntoList(string s)
        {
            var myList = new List<string>();
            var reader = new System.IO.StringReader(s);
            string line;
            do
            {
                line = reader.ReadLine();
                if (line != null)
                {
                    myList.Add(line);
                }
            } while (line != null);
            return myList;
        }
    }

}
