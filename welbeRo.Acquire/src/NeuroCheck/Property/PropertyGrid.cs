/*
 * Builds a two-column property editor for a device: the left column holds name rows and the right
 * column holds matching editor rows, both built from the component lists that a PropertyCollection
 * returns for each PSMvDevicePropertyList category. Each category and each list component becomes
 * a PropertyGridLabelItem paired with a PropertyGridControlItem, and the two trees are nested the
 * same way so that rows line up across the columns. Collapsing a label row mirrors its state onto
 * the paired editor row, and the grid then resizes scGrid to the summed label heights. Editors
 * write to the device as the user changes them, and an _isUpdating flag keeps refreshes from the
 * device from being written back. Every editor row also runs a one-second timer that re-reads the
 * editors of components under a parent named "Statistics".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ellevo.acquire;

namespace welbeRo.Acquire.NeuroCheck.Property
{
    using Device = ellevo.acquire.Device;

    /// <summary>
    /// Owns the device, its PropertyCollection and the split layout. The rows are built either by
    /// the constructor that takes a device or, after the parameterless constructor, by SetDevice.
    /// </summary>
    public class PropertyGrid : UserControl
    {
        #region Param

        private Device m_device;
        /// <summary>
        /// Supplies the per-category ComponentList that CreatePropertyGridItems turns into rows;
        /// SetDevice replaces it.
        /// </summary>
        private PropertyCollection m_propertyCollection;

        /// <summary>
        /// Content height of the label column plus 6 pixels. It is recomputed after each category
        /// is built and applied to scGrid once all five categories are in.
        /// </summary>
        private int m_scGridHeight;

        /// <summary>
        /// The color properties below are instance properties backed by static fields, so setting
        /// one on any grid changes it for every grid. Rows copy the color when they are built, so
        /// only rows created afterwards pick up the new value.
        /// </summary>
        private static Color _BackColorList = Color.Gainsboro;
        public Color BackColorList { get { return _BackColorList; } set { _BackColorList = value; } }

        private static Color _BackBorderColor = Color.LightGray;
        public Color BackBorderColor { get { return _BackBorderColor; } set { _BackBorderColor = value; } }

        private static Color _BackColorPropertyItem = Color.White;
        public Color BackColorPropertyItem { get { return _BackColorPropertyItem; } set { _BackColorPropertyItem = value; } }

        /// <summary>
        /// Color for the names of components whose isDefault is true; the non-default color below
        /// is used for all other rows, including rows without a component.
        /// </summary>
        private static Color _DefaultPropertyValue = Color.SteelBlue;
        public Color DefaultPropertyValue { get { return _DefaultPropertyValue; } set { _DefaultPropertyValue = value; } }

        private static Color _NonDefaultPropertyValue = Color.Black;
        public Color NonDefaultPropertyValue { get { return _NonDefaultPropertyValue; } set { _NonDefaultPropertyValue = value; } }
        #endregion Param

        #region Construction

        public PropertyGrid()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds every category's rows at once; the order of the five calls is the top-to-bottom
        /// order of the categories in both columns.
        /// </summary>
        public PropertyGrid(ref Device device)
        {
            InitializeComponent();
            m_device = device;
            // Must exist before CreatePropertyGridItems runs, because that method reads each
            // category's component list from it.
            m_propertyCollection = new PropertyCollection(ref m_device);

            CreatePropertyGridItems(PSMvDevicePropertyList.Setting);
            CreatePropertyGridItems(PSMvDevicePropertyList.Info);
            CreatePropertyGridItems(PSMvDevicePropertyList.Requests);
            CreatePropertyGridItems(PSMvDevicePropertyList.Statistics);
            CreatePropertyGridItems(PSMvDevicePropertyList.SystemSettings);

            // m_scGridHeight was last set by the final category that had a list, so it covers all
            // rows; a category whose list is null adds no rows and leaves the value unchanged.
            scGrid.Height = m_scGridHeight;
        }
        #endregion Construction

        #region PropertyGrid
        /// <summary>
        /// One row of the left column: a 20-pixel PGCat01Panel header, followed by the label rows
        /// of any child components, which the grid adds to its Controls. The row shows the
        /// component's name, colors it by isDefault, expands or collapses its children when it is a
        /// list, and puts the component's docString into the description box on click.
        /// </summary>
        public class PropertyGridLabelItem : FlowLayoutPanel
        {

            #region Events
            /// <summary>
            /// Raised after the row expands or collapses, with the new collapsed state and the
            /// row's height at that moment.
            /// </summary>
            public delegate void PropertyCollapse(object sender, PropertyCatArgs e);
            public event PropertyCollapse PropCollapse;
            #endregion Events

            #region Param
            private Component m_component;
            public Component Component { get { return m_component; } }

            /// <summary>
            /// Expanded rows may grow up to this size; a collapsed row is one ROW_HEIGHT tall.
            /// </summary>
            private int MAX_WIDTH = 999999;
            private int MAX_HEIGHT = 999999;
            private int ROW_HEIGHT = 20;

            private string strText = string.Empty;

            /// <summary>
            /// Rows start collapsed, which matches the one-row Height set in the constructor.
            /// </summary>
            private bool _Collapsed = true;

            /// <summary>
            /// Child rows get a 20-pixel left margin. Children sit inside their parent row, so the
            /// indent adds up per level: a row two levels below a category starts 40 pixels in.
            /// </summary>
            private bool _isChild = true;
            public bool isChild { get { return _isChild; } set { _isChild = value; } }

            private bool _isList = false;
            public bool isList { get { return _isList; } set { _isList = value; } }

            /// <summary>
            /// Header drawn at the top of this row; clicks on its plus/minus box and its text drive
            /// Collapsed.
            /// </summary>
            private PGCat01Panel HoverLabel;
            /// <summary>
            /// Only list rows react: for other rows the assignment is ignored and the getter keeps
            /// returning true. Expanding hides panAdd to show a minus and lets AutoSize grow the
            /// row to fit its child rows; collapsing shows the plus again.
            /// </summary>
            public bool Collapsed
            {
                get
                { return _Collapsed; }
                set
                {
                    if (isList == true)
                    {
                        _Collapsed = value;
                        if (_Collapsed == false)
                        {
                            // With panAdd hidden, only the horizontal bar of the sign is left,
                            // which reads as a minus.
                            HoverLabel.panAdd.Visible = false;
                            // AutoSize grows the FlowLayoutPanel to fit its header plus every
                            // visible child row, up to MaximumSize.
                            this.AutoSize = true;
                            // Height is already the grown height at this point. The grid's
                            // handlers recompute the height from all top rows rather than using
                            // this value.
                            PropertyCatArgs p = new PropertyCatArgs(_Collapsed, Height);
                            if (PropCollapse != null)
                                PropCollapse(this, p);
                        }
                        else
                        {
                            HoverLabel.panAdd.Visible = true;
                            this.AutoSize = false;
                            // Turning AutoSize off keeps the grown height, so the row is set back to
                            // one row, as the editor column clamps its item.
                            Height = ROW_HEIGHT;
                            PropertyCatArgs p = new PropertyCatArgs(_Collapsed, Height);
                            if (PropCollapse != null)
                                PropCollapse(this, p);
                        }

                        // Mirrors the state onto the paired editor row so both columns grow and
                        // shrink together. Categories and list entries get their pair through
                        // SetControlPanel.
                        if (m_controlPanel != null)
                            m_controlPanel.Collapsed = _Collapsed;
                    }
                }
            }

            /// <summary>
            /// Editor row in the right column that sits beside this row.
            /// </summary>
            private PropertyGridControlItem m_controlPanel;

            /// <summary>
            /// Description box that receives docString on click. It stays null for category rows,
            /// so clicking a category header does nothing.
            /// </summary>
            private RichTextBox m_docPanel;
            #endregion Param

            /// <summary>
            /// comp is null for category rows. The row begins collapsed at one row height whatever
            /// isList is, and it is visible only if the component says so.
            /// </summary>
            public PropertyGridLabelItem(Component comp, string text, bool isList, bool isChild)
            {
                m_component = comp;
                strText = text;
                this.isList = isList;
                this.isChild = isChild;

                if (this.isChild == true)
                { Margin = new Padding(20, 1, 0, 0); }
                else
                { Margin = new Padding(0, 1, 0, 0); }

                MaximumSize = new Size(MAX_WIDTH, MAX_HEIGHT);
                // Rows are at least 5000 pixels wide and one row tall, so even a collapsed row
                // keeps its full header.
                MinimumSize = new Size(5000, ROW_HEIGHT);

                FlowDirection = FlowDirection.TopDown;
                Location = new Point(0, 0);
                Padding = new Padding(0);

                // Rows nest inside containers of the same gray, so the 1-pixel top margins show
                // this color as grid lines between headers.
                BackColor = _BackBorderColor;
                WrapContents = false;

                AutoSize = false;
                Height = ROW_HEIGHT;

                // A row without a component (a category) is always shown.
                if (comp != null)
                    Visible = comp.isVisible;
                else
                    Visible = true;

                HoverLabel = new PGCat01Panel(text);
                // Width is the row's width at construction; PGCat01Panel later widens itself to
                // its parent's width on clicks.
                HoverLabel.Size = new Size(Width, ROW_HEIGHT);
                HoverLabel.Location = new Point(0, 0);

                // Only list rows show the plus/minus box.
                HoverLabel.CollapseVisible = isList;

                if (m_component != null)
                {
                    if (m_component.isDefault == true)
                        HoverLabel.CatLabel.ForeColor = _DefaultPropertyValue;
                    else
                        HoverLabel.CatLabel.ForeColor = _NonDefaultPropertyValue;
                }
                else
                {
                    HoverLabel.CatLabel.ForeColor = _NonDefaultPropertyValue;
                }

                // List rows use the list background, so groups stand out from the white leaf rows.
                if (isList == true)
                { HoverLabel.BackColor = _BackColorList; }
                else
                { HoverLabel.BackColor = _BackColorPropertyItem; }

                // Clicks on the sign, the box and the transparent overlay, and double-clicks on
                // the header or its text, all toggle Collapsed. PGCat01Panel wires its own
                // ColButton_Click to several of these first, so it flips panAdd before this
                // handler runs; the Collapsed setter then sets panAdd from the new state.
                HoverLabel.panAdd.Click += new EventHandler(panAdd_Click);
                HoverLabel.panSub.Click += new EventHandler(panAdd_Click);
                HoverLabel.BorderPanel.Click += new EventHandler(panAdd_Click);
                HoverLabel.DoubleClick += new EventHandler(panAdd_Click);

                // A single click on the header or its text shows the documentation instead of
                // toggling.
                HoverLabel.Click += new EventHandler(HoverLabel_Click);
                HoverLabel.CatLabel.Click += new EventHandler(HoverLabel_Click);

                HoverLabel.PanTrans.Click += new EventHandler(panAdd_Click);
                HoverLabel.CatLabel.DoubleClick += new EventHandler(panAdd_Click);

                Controls.Add(HoverLabel);
            }

            /// <summary>
            /// Links the editor row that Collapsed keeps in step with this one.
            /// </summary>
            public void SetControlPanel(PropertyGridControlItem controlPanel)
            {
                m_controlPanel = controlPanel;
            }

            public void SetDocPanel(RichTextBox docPanel)
            {
                m_docPanel = docPanel;
            }

            /// <summary>
            /// Re-reads visibility and default state from the component and then repeats for each
            /// nested label row, so calling it on a category refreshes that category's whole
            /// subtree. Category rows have no component and only recurse.
            /// </summary>
            public void CheckPropertyState()
            {
                if (m_component != null)
                {
                    Visible = m_component.isVisible;

                    if (m_component.isDefault == true)
                        HoverLabel.CatLabel.ForeColor = _DefaultPropertyValue;
                    else
                        HoverLabel.CatLabel.ForeColor = _NonDefaultPropertyValue;
                }

                // Only direct children of exact type PropertyGridLabelItem are visited. The header
                // panel is skipped, and deeper rows are reached through the recursion.
                foreach (Control catCtrl in Controls)
                {
                    if (catCtrl.GetType() == typeof(PropertyGridLabelItem))
                    { ((PropertyGridLabelItem)catCtrl).CheckPropertyState(); }
                }
            }

            /// <summary>
            /// Toggles the state; the setter ignores the change for non-list rows.
            /// </summary>
            private void panAdd_Click(object sender, EventArgs e)
            {
                if (Collapsed == true)
                { Collapsed = false; }
                else
                { Collapsed = true; }
            }

            /// <summary>
            /// m_docPanel is set only on rows built from a list entry, and those rows carry a
            /// component.
            /// </summary>
            private void HoverLabel_Click(object sender, EventArgs e)
            {
                if (m_docPanel != null)
                    m_docPanel.Text = m_component.docString;
            }
        }

        /// <summary>
        /// One row of the right column: the editor for a component (combo box, number box with
        /// slider button, text box, button, or an empty filler panel), followed by the editor rows
        /// of child components. It writes user edits to the component, raises ValueChanged after a
        /// successful numeric or enum write, and refreshes its editors from the component on
        /// request or from a one-second timer.
        /// </summary>
        public class PropertyGridControlItem : FlowLayoutPanel
        {
            #region Event

            /// <summary>
            /// Raised only after a successful enum write from the combo box; it carries no state,
            /// and the grid re-measures the label column when it fires.
            /// </summary>
            public delegate void PropertyCollapse(object sender);
            public event PropertyCollapse PropCollapse;

            /// <summary>
            /// Raised after a successful write from a number box or combo box; text writes do not
            /// raise it.
            /// </summary>
            public delegate void PropertyValueChanged(object sender);
            public event PropertyValueChanged ValueChanged;
            #endregion Event

            #region Param
            private int MAX_WIDTH = 999999;
            private int MAX_HEIGHT = 999999;
            private int ROW_HEIGHT = 20;

            private bool _Collapsed = true;
            /// <summary>
            /// Set by the paired label row. Expanding lifts the height cap and lets AutoSize fit
            /// every child editor row; collapsing turns AutoSize off and caps the height at one
            /// row, which hides everything below the first row. Non-list rows ignore it.
            /// </summary>
            public bool Collapsed
            {
                get { return _Collapsed; }
                set
                {
                    if (isList == true)
                    {
                        _Collapsed = value;

                        if (_Collapsed == false)
                        {
                            this.MaximumSize = new Size(MAX_WIDTH, MAX_HEIGHT);
                            this.AutoSize = true;
                        }
                        else
                        {
                            this.AutoSize = false;
                            this.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                        }
                    }
                }
            }

            private bool _isList = false;
            public bool isList { get { return _isList; } set { _isList = value; } }

            private bool _isChild = true;
            public bool isChild { get { return _isChild; } set { _isChild = value; } }

            /// <summary>
            /// Null for category rows, and set to null by Close.
            /// </summary>
            private Component m_component;
            /// <summary>
            /// Every editor that UpdateProperties refreshes; the constructor adds at most one per
            /// row.
            /// </summary>
            private List<Control> m_controlList;
            /// <summary>
            /// Subset of m_controlList that the timer refreshes: editors whose component's parent
            /// is named "Statistics".
            /// </summary>
            private List<Control> m_statistics;

            /// <summary>
            /// True while editors are being set from the component, so the change handlers skip
            /// writing those values back.
            /// </summary>
            bool _isUpdating = false;
            /// <summary>
            /// A Windows Forms timer, so Tick runs on the UI thread and can touch the controls
            /// directly.
            /// </summary>
            private System.Windows.Forms.Timer m_updatePropertiesTimer;
            #endregion Param

            /// <summary>
            /// Builds the first-row editor for the component type and starts the refresh timer.
            /// Each editor's initial value is assigned before its change handler is attached, so
            /// building the row never writes to the device.
            /// </summary>
            public PropertyGridControlItem(Component comp, bool isList)
            {
                m_controlList = new List<Control>();
                m_statistics = new List<Control>();
                m_updatePropertiesTimer = new System.Windows.Forms.Timer();

                if (comp != null)
                {
                    m_component = comp;
                }
                this.isList = isList;

                MaximumSize = new Size(MAX_WIDTH, MAX_HEIGHT);

                FlowDirection = FlowDirection.TopDown;
                Location = new Point(0, 0);
                Padding = new Padding(0);
                Margin = new Padding(0, 1, 0, 0);

                BackColor = _BackBorderColor;
                WrapContents = false;

                AutoSize = false;
                // Starts one row tall, matching the collapsed label row beside it.
                Height = ROW_HEIGHT;

                if (comp != null)
                    Visible = comp.isVisible;
                else
                    Visible = true;

                // On every resize, keeps this row as wide as its parent and stretches its editors
                // to match.
                Resize += new EventHandler(PropertyGridControlItem_Resize);

                if (m_component != null)
                {
                    switch (m_component.type)
                    {
                        case (ComponentType.propInt):
                            #region ctProp
                            {
                                // A PropertyI with a translation dictionary becomes a drop-down of
                                // names; one without a dictionary becomes a number box.
                                PropertyI cp = (PropertyI)m_component;

                                if (cp.hasDict == true)
                                {
                                    #region Create Combobox
                                    ComboBox cb = new ComboBox();

                                    // Pairs each dictionary name with its value, in dictionary
                                    // order.
                                    List<KeyValuePair<string, int>> dictList = new List<KeyValuePair<string, int>>();
                                    for (int j = 0; j < cp.dictSize; j++)
                                    { dictList.Add(new KeyValuePair<string, int>(cp.getTranslationDictString(j), cp.getTranslationDictValue(j))); }

                                    // Items follow the order of listOfValidValues, each shown as
                                    // the first dictionary name with that value; a valid value
                                    // with no name is left out. For example, dictionary
                                    // [(Off,0),(On,1),(Auto,2)] and valid values [2,0] give the
                                    // items Auto, Off.
                                    for (int i = 0; i < cp.listOfValidValues.Count; i++)
                                    {
                                        for (int j = 0; j < dictList.Count; j++)
                                        {
                                            KeyValuePair<string, int> t = dictList[j];
                                            if (t.Value == cp.listOfValidValues[i])
                                            {
                                                cb.Items.Add(dictList[j].Key);
                                                break;
                                            }
                                        }
                                    }

                                    // Finds the name of the current value. In the example above,
                                    // if read() returns 0 the text is Off, which is at index 1.
                                    string selectText = string.Empty;
                                    for (int i = 0; i < dictList.Count; i++)
                                    {
                                        KeyValuePair<string, int> t = dictList[i];
                                        if (t.Value == cp.read())
                                        { selectText = dictList[i].Key; break; }

                                    }
                                    // Set before SelectedIndexChanged is wired below, so this
                                    // initial selection does not trigger a write.
                                    cb.SelectedIndex = cb.Items.IndexOf(selectText);

                                    cb.BackColor = _BackColorPropertyItem;

                                    cb.Location = new Point(0, 0);
                                    cb.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                    cb.Margin = new Padding(0);

                                    // Read-only properties get a disabled box.
                                    cb.Enabled = cp.isWritable;

                                    cb.SelectedIndexChanged += new EventHandler(cb_SelectedIndexChanged);
                                    Controls.Add(cb);

                                    m_controlList.Add(cb);
                                    // Editors of components whose parent is named "Statistics"
                                    // also go into the timer's refresh list.
                                    if (m_component != null)
                                        if (m_component.parent.name == "Statistics")
                                            m_statistics.Add(cb);

                                    #endregion Create Combobox
                                }
                                else
                                {
                                    #region Create Panel
                                    // Panel holding a 20-pixel slider button and the number box,
                                    // both docked left; disabling the panel disables both for
                                    // read-only properties.
                                    Panel pan = new Panel();
                                    pan.Location = new Point(0, 0);
                                    pan.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                    pan.BackColor = _BackColorPropertyItem;
                                    pan.Margin = new Padding(0);
                                    pan.Padding = new Padding(0);

                                    pan.Enabled = cp.isWritable;
                                    Controls.Add(pan);
                                    #endregion Create Panel

                                    #region Create Button
                                    {
                                        Button b = new Button();
                                        b.Location = new Point(0, 0);
                                        // Fixed at 20 by 20; PropertyGridControlItem_Resize leaves
                                        // these 20 pixels free when it widens the number box.
                                        b.MaximumSize = new Size(20, ROW_HEIGHT);
                                        b.MinimumSize = new Size(20, ROW_HEIGHT);
                                        b.BackColor = _BackColorPropertyItem;
                                        b.Margin = new Padding(0);
                                        b.Padding = new Padding(0);

                                        b.Dock = DockStyle.Left;
                                        b.TextAlign = ContentAlignment.MiddleLeft;
                                        b.BackgroundImage = Properties.Resources.device_property_slider;
                                        // Opens the slider dialog for this row's component; see
                                        // valBut_Click.
                                        b.Click += new EventHandler(valBut_Click);

                                        pan.Controls.Add(b);
                                    }
                                    #endregion Create Button

                                    #region Create NumericUpDown
                                    NumericUpDown nud = new NumericUpDown();
                                    nud.Location = new Point(0, 0);
                                    nud.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                    nud.BackColor = _BackColorPropertyItem;
                                    nud.Margin = new Padding(0);
                                    nud.Dock = DockStyle.Left;

                                    // When the device gives no maximum or minimum, the box allows
                                    // the full int range.
                                    if (cp.hasMaxVal == true)
                                        nud.Maximum = cp.maxVal;
                                    else
                                        nud.Maximum = int.MaxValue;

                                    if (cp.hasMinVal == true)
                                        nud.Minimum = cp.minVal;
                                    else
                                        nud.Minimum = int.MinValue;

                                    // Assigning a value outside Minimum..Maximum throws
                                    // ArgumentOutOfRangeException; the exception is logged and the
                                    // box keeps the value it had.
                                    try { nud.Value = cp.read(); }
                                    catch (Exception ex) { Console.WriteLine(ex.Message); }

                                    // Wired after the initial value is set, so filling the box
                                    // does not write.
                                    nud.ValueChanged += new EventHandler(nud_ValueChanged);

                                    pan.Controls.Add(nud);

                                    m_controlList.Add(nud);
                                    if (m_component != null)
                                        if (m_component.parent.name == "Statistics")
                                            m_statistics.Add(nud);

                                    #endregion Create NumericUpDown
                                }
                                break;
                            }
                        #endregion ctProp
                        // 64-bit integers always get a number box; there is no drop-down variant.
                        case (ComponentType.propInt64):
                            #region ctPropInt64
                            {
                                PropertyI64 cp = (PropertyI64)m_component;
                                Panel pan = new Panel();
                                pan.Location = new Point(0, 0);
                                pan.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                pan.BackColor = _BackColorPropertyItem;
                                pan.Margin = new Padding(0);
                                pan.Padding = new Padding(0);

                                pan.Enabled = cp.isWritable;
                                Controls.Add(pan);

                                #region Create Button
                                {
                                    Button b = new Button();
                                    b.Location = new Point(0, 0);
                                    b.MaximumSize = new Size(20, ROW_HEIGHT);
                                    b.MinimumSize = new Size(20, ROW_HEIGHT);
                                    b.BackColor = _BackColorPropertyItem;
                                    b.Margin = new Padding(0);
                                    b.Padding = new Padding(0);

                                    b.Dock = DockStyle.Left;
                                    b.TextAlign = ContentAlignment.MiddleLeft;
                                    b.BackgroundImage = Properties.Resources.device_property_slider;
                                    b.Click += new EventHandler(valBut_Click);

                                    pan.Controls.Add(b);
                                }
                                #endregion Create Button

                                #region Create NumearicUpDown
                                {
                                    NumericUpDown nud = new NumericUpDown();
                                    nud.Location = new Point(0, 0);
                                    nud.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                    nud.BackColor = _BackColorPropertyItem;
                                    nud.Margin = new Padding(0);
                                    nud.Dock = DockStyle.Left;

                                    // The long bounds fit within decimal, so the fallback is the
                                    // full long range.
                                    if (cp.hasMaxVal == true)
                                        nud.Maximum = cp.maxVal;
                                    else
                                        nud.Maximum = long.MaxValue;

                                    if (cp.hasMinVal == true)
                                        nud.Minimum = cp.minVal;
                                    else
                                        nud.Minimum = long.MinValue;

                                    try { nud.Value = cp.read(); }
                                    catch (Exception ex) { Console.WriteLine(ex.Message); }

                                    nud.ValueChanged += new EventHandler(nud_ValueChanged);

                                    pan.Controls.Add(nud);

                                    m_controlList.Add(nud);
                                    if (m_component != null)
                                        if (m_component.parent.name == "Statistics")
                                            m_statistics.Add(nud);
                                }
                                #endregion Create NumearicUpDown
                                break;
                            }
                        #endregion ctPropInt64
                        case (ComponentType.propFloat):
                            #region ctPropFloat
                            {
                                PropertyF cp = (PropertyF)m_component;

                                #region Create Panel
                                Panel pan = new Panel();
                                pan.Location = new Point(0, 0);
                                pan.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                pan.BackColor = _BackColorPropertyItem;
                                pan.Margin = new Padding(0);
                                pan.Padding = new Padding(0);

                                pan.Enabled = cp.isWritable;
                                Controls.Add(pan);
                                #endregion Create Panel

                                #region Create Button
                                {
                                    Button b = new Button();
                                    b.Location = new Point(0, 0);
                                    b.MaximumSize = new Size(20, ROW_HEIGHT);
                                    b.MinimumSize = new Size(20, ROW_HEIGHT);
                                    b.BackColor = _BackColorPropertyItem;
                                    b.Margin = new Padding(0);
                                    b.Padding = new Padding(0);

                                    b.Dock = DockStyle.Left;
                                    b.TextAlign = ContentAlignment.MiddleLeft;
                                    b.BackgroundImage = Properties.Resources.device_property_slider;
                                    b.Click += new EventHandler(valBut_Click);

                                    pan.Controls.Add(b);
                                }
                                #endregion Create Button

                                #region Create NumearicUpDown
                                {
                                    NumericUpDown nud = new NumericUpDown();
                                    nud.Location = new Point(0, 0);
                                    nud.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                    nud.BackColor = _BackColorPropertyItem;
                                    nud.Margin = new Padding(0);
                                    nud.Dock = DockStyle.Left;

                                    // Arrow clicks step by the device's step width when it has
                                    // one, and by 1 otherwise.
                                    if (cp.hasStepWidth == true)
                                        nud.Increment = (decimal)cp.stepWidth;
                                    else
                                        nud.Increment = 1;

                                    // 7.922816251426434E+28 is decimal.MaxValue as a double. A
                                    // limit beyond it would overflow the cast to decimal, so in
                                    // that case the box falls back to the decimal range.
                                    if ((cp.hasMaxVal == true) && (cp.maxVal <= 7.922816251426434E+28))
                                        nud.Maximum = (decimal)cp.maxVal;
                                    else
                                        nud.Maximum = decimal.MaxValue;

                                    if ((cp.hasMinVal == true) && (cp.minVal >= -7.922816251426434E+28))
                                        nud.Minimum = (decimal)cp.minVal;
                                    else
                                        nud.Minimum = decimal.MinValue;


                                    // Shows three decimal places; for example, 0.5 is displayed as
                                    // 0.500.
                                    nud.DecimalPlaces = 3;
                                    // Casting a NaN or out-of-range float to decimal throws here,
                                    // and the exception is only logged.
                                    try { nud.Value = (decimal)cp.read(); }
                                    catch (Exception ex) { Console.WriteLine(ex.Message); }

                                    // The box is disabled directly as well as through its panel.
                                    nud.Enabled = cp.isWritable;
                                    nud.ValueChanged += new EventHandler(nud_ValueChanged);

                                    pan.Controls.Add(nud);

                                    m_controlList.Add(nud);
                                    if (m_component != null)
                                        if (m_component.parent.name == "Statistics")
                                            m_statistics.Add(nud);
                                }
                                #endregion Create NumearicUpDown
                                break;
                            }
                        #endregion ctPropFloat
                        // Strings and pointers both use a text box that is filled from readS and
                        // written through writeS on every text change.
                        case (ComponentType.propString):
                            #region ctPropString
                            {
                                PropertyS cp = (PropertyS)m_component;

                                TextBox tb = new TextBox();
                                tb.Location = new Point(0, 0);
                                tb.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                tb.BackColor = _BackColorPropertyItem;
                                tb.Margin = new Padding(0);

                                // Filled before TextChanged is wired, so this does not write.
                                tb.Text = cp.readS();

                                tb.Enabled = cp.isWritable;
                                tb.TextChanged += new EventHandler(tb_TextChanged);

                                Controls.Add(tb);

                                m_controlList.Add(tb);
                                if (m_component != null)
                                    if (m_component.parent.name == "Statistics")
                                        m_statistics.Add(tb);

                                break;
                            }
                        #endregion ctPropString
                        case (ComponentType.propPtr):
                            #region ctPropPtr
                            {
                                PropertyPtr cp = (PropertyPtr)m_component;

                                TextBox tb = new TextBox();
                                tb.Location = new Point(0, 0);
                                tb.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                tb.BackColor = _BackColorPropertyItem;
                                tb.Margin = new Padding(0);

                                tb.Text = cp.readS();

                                tb.Enabled = cp.isWritable;
                                tb.TextChanged += new EventHandler(tb_TextChanged);

                                Controls.Add(tb);

                                m_controlList.Add(tb);
                                if (m_component != null)
                                    if (m_component.parent.name == "Statistics")
                                        m_statistics.Add(tb);

                                break;
                            }
                        #endregion ctPropPtr
                        // Methods show a button captioned with the method name. The button is not
                        // added to m_controlList, so refreshes leave it alone.
                        case (ComponentType.meth):
                            #region ctMethod
                            {
                                Method cp = (Method)m_component;

                                Button b = new Button();
                                b.Location = new Point(0, 0);
                                b.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                b.Text = cp.name;
                                Controls.Add(b);

                                break;
                            }
                        #endregion ctMethod
                        // Any other component type gets an empty panel in the list color, so the
                        // editor column still has a one-row line beside the label header.
                        default:
                            #region Empty Item
                            try
                            {
                                Panel pan = new Panel();
                                pan.Location = new Point(0, 0);
                                pan.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                                pan.BackColor = _BackColorList;
                                pan.Margin = new Padding(0);
                                pan.Padding = new Padding(0);
                                Controls.Add(pan);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                            #endregion Empty Item
                            break;
                    }
                }
                else
                {
                    // Category rows have no component and get the same one-row filler.
                    Panel pan = new Panel();
                    pan.Location = new Point(0, 0);
                    pan.MaximumSize = new Size(MAX_WIDTH, ROW_HEIGHT);
                    pan.BackColor = _BackColorList;
                    pan.Margin = new Padding(0);
                    pan.Padding = new Padding(0);
                    Controls.Add(pan);
                }
                // Every row, filler rows included, runs its own one-second timer until Close stops
                // it.
                m_updatePropertiesTimer.Interval = 1000;
                m_updatePropertiesTimer.Tick += new EventHandler(m_updatePropertiesTimer_Tick);
                m_updatePropertiesTimer.Start();
            }

            /// <summary>
            /// Updates this row's visibility and then recurses into nested editor rows, so the
            /// right column's visibility follows the same rule as the label column's.
            /// </summary>
            public void CheckPropertyState()
            {
                if (m_component != null)
                {
                    Visible = m_component.isVisible;
                }

                foreach (Control catCtrl in Controls)
                {
                    if (catCtrl.GetType() == typeof(PropertyGridControlItem))
                    { ((PropertyGridControlItem)catCtrl).CheckPropertyState(); }
                }
            }

            /// <summary>
            /// Copies the component's current value and writability into this row's editor, then
            /// repeats for every nested editor row. Each row sets its own _isUpdating flag for its
            /// pass, so the change handlers write nothing.
            /// </summary>
            public void UpdateProperties()
            {
                _isUpdating = true;

                if (m_component != null)
                {
                    foreach (Control ct in m_controlList)
                    {
                        // A failing read or out-of-range value is logged, and the loop goes on to
                        // the next editor.
                        try
                        {
                            #region NumericUpDown
                            // The editor's exact type picks the branch, and the component type
                            // picks the cast; a number box whose component is of any other type is
                            // left unchanged.
                            if (ct.GetType() == typeof(NumericUpDown))
                                switch (m_component.type)
                                {
                                    case (ComponentType.propInt):
                                        #region ctProp
                                        {
                                            PropertyI p = (PropertyI)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = p.isWritable;
                                            nud.Value = p.read();

                                            break;
                                        }
                                    #endregion ctProp
                                    case (ComponentType.propInt64):
                                        #region ctPropInt64
                                        {
                                            PropertyI64 p = (PropertyI64)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = p.isWritable;
                                            nud.Value = p.read();

                                            break;
                                        }
                                    #endregion ctPropInt64
                                    case (ComponentType.propFloat):
                                        #region ctPropFloat
                                        {
                                            PropertyF cp = (PropertyF)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = cp.isWritable;
                                            // Convert.ToDecimal on a float throws
                                            // OverflowException for NaN, infinities or values
                                            // beyond the decimal range; the catch below logs it.
                                            nud.Value = Convert.ToDecimal(cp.read());
                                            break;
                                        }
                                    #endregion ctPropFloat
                                }
                            #endregion NumericUpDown

                            #region Textbox
                            if (ct.GetType() == typeof(TextBox))
                                switch (m_component.type)
                                {
                                    case (ComponentType.propPtr):
                                        #region ctPropPtr
                                        {
                                            PropertyPtr p = (PropertyPtr)m_component;
                                            TextBox tb = (TextBox)ct;

                                            tb.Enabled = p.isWritable;
                                            tb.Text = p.readS();
                                            break;
                                        }
                                    #endregion ctPropPtr
                                    case (ComponentType.propString):
                                        #region ctPropString
                                        {
                                            PropertyS p = (PropertyS)m_component;
                                            TextBox tb = (TextBox)ct;

                                            tb.Enabled = p.isWritable;
                                            tb.Text = p.readS();
                                            break;
                                        }
                                    #endregion ctPropString
                                }
                            #endregion Textbox

                            #region ComboBox
                            // Combo boxes are built only for PropertyI. The selection is matched
                            // by comparing readS() text with the item names; if no item equals
                            // that text, IndexOf returns -1 and the selection is cleared.
                            if (ct.GetType() == typeof(ComboBox))
                            {
                                PropertyI p = (PropertyI)m_component;
                                ComboBox cb = (ComboBox)ct;

                                cb.Enabled = p.isWritable;
                                cb.SelectedIndex = cb.Items.IndexOf(p.readS());
                            }
                            #endregion ComboBox
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }

                // Nested rows refresh themselves, each under its own _isUpdating flag.
                foreach (Control ctr in Controls)
                {
                    if (ctr.GetType() == typeof(PropertyGridControlItem))
                    { ((PropertyGridControlItem)ctr).UpdateProperties(); }
                }
                _isUpdating = false;
            }

            /// <summary>
            /// Performs the same refresh as UpdateProperties, but only over m_statistics, so the
            /// timer touches just this row's statistics editors before recursing into nested rows.
            /// </summary>
            public void UpdateStatistics()
            {
                _isUpdating = true;

                if (m_component != null)
                {
                    foreach (Control ct in m_statistics)
                    {
                        try
                        {
                            #region NumericUpDown
                            if (ct.GetType() == typeof(NumericUpDown))
                                switch (m_component.type)
                                {
                                    case (ComponentType.propInt):
                                        #region ctProp
                                        {
                                            PropertyI p = (PropertyI)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = p.isWritable;
                                            nud.Value = p.read();

                                            break;
                                        }
                                    #endregion ctProp
                                    case (ComponentType.propInt64):
                                        #region ctPropInt64
                                        {
                                            PropertyI64 p = (PropertyI64)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = p.isWritable;
                                            nud.Value = p.read();

                                            break;
                                        }
                                    #endregion ctPropInt64
                                    case (ComponentType.propFloat):
                                        #region ctPropFloat
                                        {
                                            PropertyF cp = (PropertyF)m_component;
                                            NumericUpDown nud = (NumericUpDown)ct;

                                            nud.Enabled = cp.isWritable;
                                            nud.Value = Convert.ToDecimal(cp.read());
                                            break;
                                        }
                                    #endregion ctPropFloat
                                }
                            #endregion NumericUpDown

                            #region Textbox
                            if (ct.GetType() == typeof(TextBox))
                                switch (m_component.type)
                                {
                                    case (ComponentType.propPtr):
                                        #region ctPropPtr
                                        {
                                            PropertyPtr p = (PropertyPtr)m_component;
                                            TextBox tb = (TextBox)ct;

                                            tb.Enabled = p.isWritable;
                                            tb.Text = p.readS();
                                            break;
                                        }
                                    #endregion ctPropPtr
                                    case (ComponentType.propString):
                                        #region ctPropString
                                        {
                                            PropertyS p = (PropertyS)m_component;
                                            TextBox tb = (TextBox)ct;

                                            tb.Enabled = p.isWritable;
                                            tb.Text = p.readS();
                                            break;
                                        }
                                    #endregion ctPropString
                                }
                            #endregion Textbox

                            #region ComboBox
                            if (ct.GetType() == typeof(ComboBox))
                            {
                                PropertyI p = (PropertyI)m_component;
                                ComboBox cb = (ComboBox)ct;

                                cb.Enabled = p.isWritable;
                                cb.SelectedIndex = cb.Items.IndexOf(p.readS());
                            }
                            #endregion ComboBox
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }

                foreach (Control ctr in Controls)
                {
                    if (ctr.GetType() == typeof(PropertyGridControlItem))
                    { ((PropertyGridControlItem)ctr).UpdateStatistics(); }
                }
                _isUpdating = false;
            }

            /// <summary>
            /// Stops and disposes the timer, drops the editor lists and the component, then closes
            /// and disposes every nested editor row. Because m_component is null afterwards, later
            /// UpdateProperties or UpdateStatistics calls skip the cleared lists, and the change
            /// handlers no longer write.
            /// </summary>
            public void Close()
            {
                if (m_updatePropertiesTimer != null)
                {
                    m_updatePropertiesTimer.Stop();
                    m_updatePropertiesTimer.Dispose();
                    m_updatePropertiesTimer = null;
                }
                m_controlList.Clear(); m_controlList = null;
                m_statistics.Clear(); m_statistics = null;
                if (m_component != null)
                    m_component = null;

                // Disposing a row removes it from Controls, so the rows are gone over from a copy.
                Control[] rows = new Control[Controls.Count];
                Controls.CopyTo(rows, 0);
                foreach (Control c in rows)
                {
                    if (c.GetType() == typeof(PropertyGridControlItem))
                    {
                        ((PropertyGridControlItem)c).Close();
                        c.Dispose();
                    }
                }
            }

            /// <summary>
            /// Runs on every tick, about once a second, even while the row is collapsed or hidden.
            /// </summary>
            private void m_updatePropertiesTimer_Tick(object sender, EventArgs e)
            {
                UpdateStatistics();
            }

            /// <summary>
            /// Matches the parent's width and widens each first-level editor to it; a number box
            /// nested in a panel gets the width minus 20 for the slider button. For example, in a
            /// 406-pixel column the panel is 406 wide and its number box 386.
            /// </summary>
            private void PropertyGridControlItem_Resize(object sender, EventArgs e)
            {
                Size = new Size(Parent.Width, Height);

                foreach (Control c in Controls)
                {
                    c.Width = Width;
                    foreach (Control c1 in c.Controls)
                    {
                        if (c1.GetType() == typeof(NumericUpDown))
                        {
                            c1.Width = c.Width - 20;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps the chosen name back to its dictionary value and writes it. If no dictionary
            /// entry has that name, value stays -1 and -1 is written. With the example dictionary,
            /// choosing On writes 1.
            /// </summary>
            private void cb_SelectedIndexChanged(object sender, EventArgs e)
            {
                string t = ((ComboBox)sender).SelectedItem.ToString();
                int value = -1;

                // Selections made while _isUpdating is set come from refreshes and are not
                // written.
                if ((m_component != null) && (_isUpdating == false))
                {
                    PropertyI cp = (PropertyI)m_component;

                    List<KeyValuePair<string, int>> dictList = new List<KeyValuePair<string, int>>();
                    for (int i = 0; i < cp.dictSize; i++)
                    { dictList.Add(new KeyValuePair<string, int>(cp.getTranslationDictString(i), cp.getTranslationDictValue(i))); }

                    for (int i = 0; i < dictList.Count; i++)
                    {
                        KeyValuePair<string, int> x = dictList[i];
                        if (x.Key == t)
                        {
                            value = dictList[i].Value;
                            break;
                        }
                    }

                    // A failed enum write is shown in a message box, as failed numeric and text
                    // writes are, and the box goes back to the device's value.
                    try
                    {
                        cp.write(value);

                        // ValueChanged makes the grid recheck the visibility and default colors of
                        // all rows; PropCollapse makes it re-measure the label column height.
                        if (ValueChanged != null)
                            ValueChanged(this);

                        if (PropCollapse != null)
                            PropCollapse(this);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // The flag keeps the restored selection from being written again.
                        _isUpdating = true;
                        ((ComboBox)sender).SelectedIndex = ((ComboBox)sender).Items.IndexOf(cp.readS());
                        _isUpdating = false;
                    }
                }
            }

            /// <summary>
            /// Writes the box's value in the component's own numeric type and reports a failed
            /// write in a message box.
            /// </summary>
            private void nud_ValueChanged(object sender, EventArgs e)
            {
                if ((m_component != null) && (_isUpdating == false))
                    switch (m_component.type)
                    {
                        case (ComponentType.propInt):
                            #region ctProp
                            {
                                PropertyI cp = (PropertyI)m_component;

                                try
                                {
                                    // The box's range lies within int, either the property's
                                    // limits or int.MinValue..int.MaxValue, so the cast cannot
                                    // overflow.
                                    cp.write((int)((NumericUpDown)sender).Value);

                                    if (ValueChanged != null)
                                        ValueChanged(this);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                break;
                            }
                        #endregion ctProp
                        case (ComponentType.propInt64):
                            #region ctPropInt64
                            {
                                PropertyI64 cp = (PropertyI64)m_component;

                                try
                                {
                                    cp.write((long)((NumericUpDown)sender).Value);

                                    if (ValueChanged != null)
                                        ValueChanged(this);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                break;
                            }
                        #endregion ctPropInt64
                        case (ComponentType.propFloat):
                            #region ctPropFloat
                            {
                                PropertyF cp = (PropertyF)m_component;

                                try
                                {
                                    // Decimal.ToSingle rounds to the nearest float, so the stored
                                    // value can differ slightly from the three-decimal text; for
                                    // example, 0.1 becomes the float nearest to 0.1.
                                    cp.write(Decimal.ToSingle(((NumericUpDown)sender).Value));

                                    if (ValueChanged != null)
                                        ValueChanged(this);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                break;
                            }
                            #endregion ctPropFloat
                    }
            }

            /// <summary>
            /// Writes the whole text on every change, keystroke by keystroke. A rejected write
            /// shows the error and restores the text from readS.
            /// </summary>
            private void tb_TextChanged(object sender, EventArgs e)
            {
                if ((m_component != null) && (_isUpdating == false))
                    switch (m_component.type)
                    {
                        case (ComponentType.propString):
                            #region ctPropString
                            {
                                PropertyS cp = (PropertyS)m_component;

                                try
                                {
                                    cp.writeS(((TextBox)sender).Text);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ((TextBox)sender).Text = cp.readS();
                                }
                                break;
                            }
                        #endregion ctPropString
                        case (ComponentType.propPtr):
                            #region ctPropPtr
                            {
                                PropertyPtr cp = (PropertyPtr)m_component;

                                try
                                {
                                    cp.writeS(((TextBox)sender).Text);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ((TextBox)sender).Text = cp.readS();
                                }
                                break;
                            }
                        #endregion ctPropPtr
                        // Text boxes built in this class are only for string and pointer
                        // components.
                        default:
                            MessageBox.Show((new NotSupportedException(m_component.type.ToString() + " is not supported!")).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
            }

            /// <summary>
            /// Opens the slider dialog on this row's component, passed by reference. After OK, it
            /// re-reads the value into the row's number box.
            /// </summary>
            private void valBut_Click(object sender, EventArgs e)
            {
                if (m_component != null)
                {
                    FPropertySlider f = new FPropertySlider();
                    f.propSlider.SetComponent(ref m_component);
                    // Places the dialog 70 pixels left of the cursor and centered on it
                    // vertically. With the cursor at (500, 300) and a 200-pixel form, it opens at
                    // (430, 200).
                    f.DesktopLocation = new Point(Cursor.Position.X - 70, Cursor.Position.Y - f.Height / 2);

                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        switch (m_component.type)
                        {
                            case (ComponentType.propInt):
                                #region ctProp
                                {
                                    PropertyI cp = (PropertyI)m_component;

                                    // The number box sits either directly in Controls or one level
                                    // down in the panel built with it, so both levels are
                                    // searched.
                                    foreach (Control c in Controls)
                                    {
                                        if (c.GetType() == typeof(NumericUpDown))
                                        {
                                            NumericUpDown nud = (NumericUpDown)c;
                                            // Setting Value raises ValueChanged when the value
                                            // differs. _isUpdating is not set here, so
                                            // nud_ValueChanged writes the read value back and
                                            // raises ValueChanged.
                                            nud.Value = cp.read();
                                            break;
                                        }
                                        else
                                        {
                                            foreach (Control c1 in c.Controls)
                                            {
                                                if (c1.GetType() == typeof(NumericUpDown))
                                                {
                                                    NumericUpDown nud = (NumericUpDown)c1;
                                                    nud.Value = cp.read();
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            #endregion ctProp
                            case (ComponentType.propInt64):
                                #region ctPropInt64
                                {
                                    PropertyI64 cp = (PropertyI64)m_component;

                                    foreach (Control c in Controls)
                                    {
                                        if (c.GetType() == typeof(NumericUpDown))
                                        {
                                            NumericUpDown nud = (NumericUpDown)c;
                                            nud.Value = cp.read();
                                            break;
                                        }
                                        else
                                        {
                                            foreach (Control c1 in c.Controls)
                                            {
                                                if (c1.GetType() == typeof(NumericUpDown))
                                                {
                                                    NumericUpDown nud = (NumericUpDown)c1;
                                                    nud.Value = cp.read();
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            #endregion ctPropInt64
                            case (ComponentType.propFloat):
                                #region ctPropFloat
                                {
                                    PropertyF cp = (PropertyF)m_component;

                                    foreach (Control c in Controls)
                                    {
                                        if (c.GetType() == typeof(NumericUpDown))
                                        {
                                            NumericUpDown nud = (NumericUpDown)c;
                                            nud.Value = Convert.ToDecimal(cp.read());
                                            break;
                                        }
                                        else
                                        {
                                            foreach (Control c1 in c.Controls)
                                            {
                                                if (c1.GetType() == typeof(NumericUpDown))
                                                {
                                                    NumericUpDown nud = (NumericUpDown)c1;
                                                    nud.Value = Convert.ToDecimal(cp.read());
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    break;
                                }
                            #endregion ctPropFloat
                            // Slider buttons are built only for the three numeric types above.
                            default:
                                throw new NotSupportedException(m_component.type.ToString());
                        }
                    }
                    // A form shown with ShowDialog is not disposed when it closes, so it is
                    // released here.
                    f.Dispose();
                }
            }
        }

        #region PGCat
        /// <summary>
        /// Header strip of a label row: a 20 by 20 spacer holding an 11 by 11 bordered box with a
        /// plus sign, with the row's text to the right of the spacer. The sign is drawn with two
        /// black panels, a 5-by-1 bar and a 1-by-5 bar crossing at the box center; hiding the
        /// vertical bar leaves a minus.
        /// </summary>
        public class PGCat01Panel : Panel
        {
            #region Components

            private Panel SpacerPanel;
            public Panel BorderPanel;
            public Panel panSub;
            public Label CatLabel;
            public Panel ColButton;
            public Panel panAdd;
            public Panel PanTrans;
            #endregion Components
            /// <summary>
            /// Shows or hides the box and its transparent overlay together; the label row sets it
            /// from isList.
            /// </summary>
            public bool CollapseVisible
            {
                get
                {
                    return BorderPanel.Visible;
                }
                set
                {
                    BorderPanel.Visible = value;
                    PanTrans.Visible = value;
                }
            }
            /// <summary>
            /// BackColor is set afterwards by the label row, which picks the list color or the item
            /// color.
            /// </summary>
            public PGCat01Panel(string text)
            {
                AutoSize = false;
                BackColor = Color.Transparent;
                Padding = new Padding(0);
                Margin = new Padding(0);

                DoubleClick += new EventHandler(ColButton_Click);
                Resize += new EventHandler(PGCat01Panel_Resize);

                SpacerPanel = new Panel();
                SpacerPanel.Size = new Size(20, 20);
                SpacerPanel.BackColor = _BackBorderColor;
                Controls.Add(SpacerPanel);

                panAdd = new Panel();
                panAdd.BackColor = Color.Black;
                panAdd.Location = new Point(4, 2);
                panAdd.Name = "panAdd";
                panAdd.Size = new Size(1, 5);
                panAdd.Click += new EventHandler(ColButton_Click);

                panSub = new Panel();
                panSub.BackColor = Color.Black;
                panSub.Location = new Point(2, 4);
                panSub.Name = "panSub";
                panSub.Size = new Size(5, 1);
                panSub.Click += new EventHandler(ColButton_Click);

                // Starts hidden; CollapseVisible shows it for list rows.
                BorderPanel = new Panel();
                BorderPanel.BorderStyle = BorderStyle.FixedSingle;
                BorderPanel.Controls.Add(panSub);
                BorderPanel.Controls.Add(panAdd);
                BorderPanel.Location = new Point(4, 4);
                BorderPanel.Name = "BorderPanel";
                BorderPanel.Size = new Size(11, 11);
                BorderPanel.BackColor = Color.White;
                BorderPanel.Visible = false;
                BorderPanel.Click += new EventHandler(ColButton_Click);

                // The box sits at (4, 4) inside the spacer, leaving 5 pixels to its right within
                // the 20-pixel spacer.
                SpacerPanel.Controls.Add(BorderPanel);

                PanTrans = new Panel();
                PanTrans.Location = new Point(0, 0);
                PanTrans.Size = new Size(11, 11);
                PanTrans.BackColor = Color.Transparent;
                PanTrans.Visible = false;
                BorderPanel.Controls.Add(PanTrans);

                // Fills the box and is a click target of its own, wired only to ColButton_Click.
                ColButton = new Panel();
                ColButton.Dock = DockStyle.Fill;
                ColButton.BackColor = Color.Transparent;
                ColButton.BringToFront();
                ColButton.Click += new EventHandler(ColButton_Click);

                BorderPanel.Controls.Add(ColButton);

                CatLabel = new Label();
                CatLabel.Text = text;
                // The text starts right after the 20-pixel spacer, 2 pixels down.
                CatLabel.Location = new Point(SpacerPanel.Size.Width, 2);
                CatLabel.AutoSize = true;
                CatLabel.DoubleClick += new EventHandler(ColButton_Click);

                Controls.Add(CatLabel);
            }

            /// <summary>
            /// Flips the sign and stretches the header to its parent's width. When the owning label
            /// row's handler also runs for the same click, it sets panAdd again from Collapsed, so
            /// the sign ends up matching the row state.
            /// </summary>
            private void ColButton_Click(object sender, EventArgs e)
            {
                if (panAdd.Visible == true)
                { panAdd.Visible = false; }
                else
                { panAdd.Visible = true; }
                Width = Parent.Width;
            }

            /// <summary>
            /// Update repaints any invalidated area immediately after a resize.
            /// </summary>
            private void PGCat01Panel_Resize(object sender, EventArgs e)
            {
                Update();
            }
        }
        #endregion PGCat
        #endregion PropertyGrid

        /// <summary>
        /// Closes and disposes every top-level editor row, which in turn closes nested rows and
        /// stops all their timers. Label rows own no timers and are left in place. Always returns
        /// true.
        /// </summary>
        public bool Close()
        {
            // Works on a snapshot, since Dispose takes each row out of the panel's collection
            // during the loop.
            Control[] rows = new Control[flpPropControl.Controls.Count];
            flpPropControl.Controls.CopyTo(rows, 0);
            foreach (Control gridCtrl in rows)
            {
                if (gridCtrl.GetType() == typeof(PropertyGridControlItem))
                {
                    ((PropertyGridControlItem)gridCtrl).Close();
                    gridCtrl.Dispose();
                }
            }
            return true;
        }

        #region Create ProbtertyGridItems
        /// <summary>
        /// Performs the same build as the device constructor, for a grid created with the
        /// parameterless one; the new rows are appended after whatever the columns already hold.
        /// </summary>
        public void SetDevice(ref Device device)
        {
            m_device = device;
            m_propertyCollection = new PropertyCollection(ref m_device);

            CreatePropertyGridItems(PSMvDevicePropertyList.Setting);
            CreatePropertyGridItems(PSMvDevicePropertyList.Info);
            CreatePropertyGridItems(PSMvDevicePropertyList.Requests);
            CreatePropertyGridItems(PSMvDevicePropertyList.Statistics);
            CreatePropertyGridItems(PSMvDevicePropertyList.SystemSettings);

            scGrid.Height = m_scGridHeight;
        }

        /// <summary>
        /// Adds one category: a collapsible label row named after the list and a filler editor row
        /// named "Control_" plus the same name, linked so they collapse together. Plain entries go
        /// straight into the pair; list entries are built recursively by AddPropertyPanel. A null
        /// ComponentList adds nothing.
        /// </summary>
        private void CreatePropertyGridItems(PSMvDevicePropertyList propList)
        {
            ComponentList cl = m_propertyCollection.GetComponentList(propList);

            if (cl != null)
            {
                #region CreateLabelPanlCat
                // Category row: it has no component, its text is the list name, it is collapsible,
                // and it is not indented.
                PropertyGridLabelItem labelPanlCat = new PropertyGridLabelItem(null, propList.ToString(), true, false);
                labelPanlCat.Name = propList.ToString();
                // Only the label row's event is needed, because its Collapsed setter already
                // drives the paired editor row.
                labelPanlCat.PropCollapse += new PropertyGridLabelItem.PropertyCollapse(pg_PropCollapse); ;
                flpPropLabels.Controls.Add(labelPanlCat);
                #endregion CreateLabelPanlCat


                #region CreateControlPanlCat
                // Its editor partner carries no component and shows a filler row.
                PropertyGridControlItem controlPanlCat = new PropertyGridControlItem(null, true);
                controlPanlCat.Name = "Control_" + propList.ToString();
                flpPropControl.Controls.Add(controlPanlCat);
                #endregion CreateControlPanlCat


                // Links the pair so collapsing the category shrinks both columns.
                labelPanlCat.SetControlPanel(controlPanlCat);

                foreach (Component subComp in cl.componentEnumerable)
                {
                    PropertyGridLabelItem labelPanel = new PropertyGridLabelItem(subComp, subComp.name, subComp.isList, true);
                    // Names are slash paths: an entry X under Setting is named "Setting/X" on the
                    // left and "Control_Setting/X" on the right.
                    labelPanel.Name = labelPanlCat.Name + "/" + subComp.name;
                    labelPanel.SetDocPanel(rtbDis);
                    PropertyGridControlItem controlPanel = new PropertyGridControlItem(subComp, subComp.isList);
                    controlPanel.Name = controlPanlCat.Name + "/" + subComp.name;

                    labelPanel.SetControlPanel(controlPanel);

                    // List entries are rebuilt by AddPropertyPanel, which also wires their
                    // editors' ValueChanged and PropCollapse; the plain entries added here get
                    // neither handler.
                    if (subComp.isList == true)
                    {
                        labelPanel.PropCollapse += new PropertyGridLabelItem.PropertyCollapse(pg_PropCollapse);
                        AddPropertyPanel(subComp, labelPanlCat, controlPanlCat);
                        // The pair built above is not used, so its editor item's timer is stopped.
                        controlPanel.Close();
                    }
                    else
                    {
                        // Both columns receive the entries in the same order, which keeps the rows
                        // aligned.
                        labelPanlCat.Controls.Add(labelPanel);
                        controlPanlCat.Controls.Add(controlPanel);
                    }
                }

                {
                    // Measures only the top-level label rows, whose heights already include their
                    // children when expanded. With five categories all collapsed at 20 pixels, the
                    // sum is 100 and the height is 106.
                    int sum = 0;
                    foreach (Control ctr in flpPropLabels.Controls)
                    { sum += ctr.Height; }
                    m_scGridHeight = sum + 6;
                }
            }
        }

        /// <summary>
        /// Adds one component as a label row under labelPanel and an editor row under controlPanel.
        /// When the component is a list, it does the same for each child, so both columns get the
        /// same tree. List components must be ComponentList instances.
        /// </summary>
        private void AddPropertyPanel(Component comp, PropertyGridLabelItem labelPanel, PropertyGridControlItem controlPanel)
        {
            PropertyGridLabelItem childLabelPanel = new PropertyGridLabelItem(comp, comp.name, comp.isList, true);
            childLabelPanel.Name = labelPanel.Name + "/" + comp.name;
            childLabelPanel.SetDocPanel(rtbDis);
            labelPanel.Controls.Add(childLabelPanel);

            PropertyGridControlItem childControlPanel = new PropertyGridControlItem(comp, comp.isList);
            childControlPanel.Name = controlPanel.Name + "/" + comp.name;
            // Editor rows built here report successful writes, and combo-box writes, back to the
            // grid.
            childControlPanel.ValueChanged += new PropertyGridControlItem.PropertyValueChanged(propControl_ValueChanged);
            childControlPanel.PropCollapse += new PropertyGridControlItem.PropertyCollapse(pgconp_PropCollapse);
            controlPanel.Controls.Add(childControlPanel);

            childLabelPanel.SetControlPanel(childControlPanel);

            if (comp.isList == true)
            {
                childLabelPanel.isList = true;
                childLabelPanel.PropCollapse += new PropertyGridLabelItem.PropertyCollapse(pg_PropCollapse);

                foreach (Component subComp in ((ComponentList)comp).componentEnumerable)
                {
                    AddPropertyPanel(subComp, childLabelPanel, childControlPanel);
                }
            }
        }
        #endregion Create PropertyGridItems

        /// <summary>
        /// Refreshes every editor in the grid from the device by starting the recursive refresh at
        /// each category's editor row.
        /// </summary>
        public void UpdateProperties()
        {
            foreach (Control gridCtrl in flpPropControl.Controls)
            {
                if (gridCtrl.GetType() == typeof(PropertyGridControlItem))
                { ((PropertyGridControlItem)gridCtrl).UpdateProperties(); }
            }
        }

        /// <summary>
        /// Resizes scGrid to the label column's content after a row expands or collapses. The
        /// event's height is not used; the sum over all top rows is. For example, category rows of
        /// 20, 120 and 20 pixels give 160 + 6 = 166.
        /// </summary>
        private void pg_PropCollapse(object sender, PropertyCatArgs e)
        {
            int sum = 0;
            foreach (Control ctr in flpPropLabels.Controls)
            { sum += ctr.Height; }
            scGrid.Height = sum + 6;
            scGrid.Update();
        }

        /// <summary>
        /// Performs the same re-measure, raised by editor rows after an enum write.
        /// </summary>
        private void pgconp_PropCollapse(object sender)
        {
            int sum = 0;
            foreach (Control ctr in flpPropLabels.Controls)
            { sum += ctr.Height; }
            scGrid.Height = sum + 6;
            scGrid.Update();
        }

        /// <summary>
        /// After any reported write, rechecks visibility and default colors across both columns in
        /// full, since each CheckPropertyState call only recurses below the row it is called on.
        /// </summary>
        private void propControl_ValueChanged(object sender)
        {
            foreach (Control gridCtrl in flpPropControl.Controls)
            {
                if (gridCtrl.GetType() == typeof(PropertyGridControlItem))
                { ((PropertyGridControlItem)gridCtrl).CheckPropertyState(); }
            }

            foreach (Control labelCtrl in flpPropLabels.Controls)
            {
                if (labelCtrl.GetType() == typeof(PropertyGridLabelItem))
                { ((PropertyGridLabelItem)labelCtrl).CheckPropertyState(); }
            }
        }

        /// <summary>
        /// Stretches each category editor row and its direct children to the column width; the
        /// rows' own Resize handlers carry the width further down.
        /// </summary>
        private void flpPropControl_Resize(object sender, EventArgs e)
        {
            foreach (Control c in flpPropControl.Controls)
            {
                c.Width = flpPropControl.Width;
                foreach (Control c1 in c.Controls)
                {
                    c1.Width = c.Width;
                }
            }
        }

        #region Designer

        /// <summary>
        /// Designer container; it stays null here, so Dispose leaves releasing child controls to
        /// the base class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SplitContainer scMain;
        private SplitContainer scPropTable;
        private SplitContainer scControl;
        private Panel panDis;
        /// <summary>
        /// Its height is set from code to fit the rows. It is anchored top, left and right inside
        /// an auto-scrolling panel, so a grid taller than the view can be scrolled.
        /// </summary>
        private SplitContainer scGrid;
        /// <summary>
        /// Description box that label rows fill on click.
        /// </summary>
        private RichTextBox rtbDis;
        public Label lblTitle;
        /// <summary>
        /// Left column of label rows, laid out top-down without wrapping.
        /// </summary>
        private FlowLayoutPanel flpPropLabels;
        private FlowLayoutPanel flpPropControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 27-pixel title strip above the property area. That area splits into the grid
        /// on top and the description box below, and the description panel keeps its height when
        /// the control resizes. The grid's splitter gives the label column 262 pixels with the
        /// editor column beside it, and scControl's first panel is collapsed so only the grid
        /// shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.lblTitle = new System.Windows.Forms.Label();
            this.scPropTable = new System.Windows.Forms.SplitContainer();
            this.scControl = new System.Windows.Forms.SplitContainer();
            this.scGrid = new System.Windows.Forms.SplitContainer();
            this.flpPropLabels = new System.Windows.Forms.FlowLayoutPanel();
            this.flpPropControl = new System.Windows.Forms.FlowLayoutPanel();
            this.panDis = new System.Windows.Forms.Panel();
            this.rtbDis = new System.Windows.Forms.RichTextBox();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.scPropTable.Panel1.SuspendLayout();
            this.scPropTable.Panel2.SuspendLayout();
            this.scPropTable.SuspendLayout();
            this.scControl.Panel2.SuspendLayout();
            this.scControl.SuspendLayout();
            this.scGrid.Panel1.SuspendLayout();
            this.scGrid.Panel2.SuspendLayout();
            this.scGrid.SuspendLayout();
            this.panDis.SuspendLayout();
            this.SuspendLayout();
            // 
            // scMain
            // 
            this.scMain.BackColor = System.Drawing.Color.White;
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.scMain.IsSplitterFixed = true;
            this.scMain.Location = new System.Drawing.Point(0, 0);
            this.scMain.Name = "scMain";
            this.scMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scMain.Panel1.Controls.Add(this.lblTitle);
            this.scMain.Panel2.Controls.Add(this.scPropTable);
            this.scMain.Size = new System.Drawing.Size(670, 526);
            this.scMain.SplitterDistance = 27;
            this.scMain.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(670, 27);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Properties_";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // scPropTable
            // 
            this.scPropTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scPropTable.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.scPropTable.Location = new System.Drawing.Point(0, 0);
            this.scPropTable.Name = "scPropTable";
            this.scPropTable.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scPropTable.Panel1.AutoScroll = true;
            this.scPropTable.Panel1.Controls.Add(this.scControl);
            this.scPropTable.Panel2.Controls.Add(this.panDis);
            this.scPropTable.Size = new System.Drawing.Size(670, 495);
            this.scPropTable.SplitterDistance = 424;
            this.scPropTable.TabIndex = 0;
            // 
            // scControl
            // 
            this.scControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scControl.Location = new System.Drawing.Point(0, 0);
            this.scControl.Name = "scControl";
            this.scControl.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scControl.Panel1.AutoScroll = true;
            this.scControl.Panel1Collapsed = true;
            this.scControl.Panel2.AutoScroll = true;
            this.scControl.Panel2.Controls.Add(this.scGrid);
            this.scControl.Size = new System.Drawing.Size(670, 424);
            this.scControl.SplitterDistance = 74;
            this.scControl.TabIndex = 0;
            // 
            // scGrid
            // 
            this.scGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.scGrid.BackColor = System.Drawing.Color.LightGray;
            this.scGrid.Location = new System.Drawing.Point(0, 0);
            this.scGrid.Name = "scGrid";
            this.scGrid.Panel1.BackColor = System.Drawing.Color.LightGray;
            this.scGrid.Panel1.Controls.Add(this.flpPropLabels);
            this.scGrid.Panel2.BackColor = System.Drawing.Color.LightGray;
            this.scGrid.Panel2.Controls.Add(this.flpPropControl);
            this.scGrid.Size = new System.Drawing.Size(670, 381);
            this.scGrid.SplitterDistance = 262;
            this.scGrid.SplitterWidth = 2;
            this.scGrid.TabIndex = 0;
            // 
            // flpPropLabels
            // 
            this.flpPropLabels.BackColor = System.Drawing.Color.LightGray;
            this.flpPropLabels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpPropLabels.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpPropLabels.Location = new System.Drawing.Point(0, 0);
            this.flpPropLabels.Margin = new System.Windows.Forms.Padding(1);
            this.flpPropLabels.Name = "flpPropLabels";
            this.flpPropLabels.Size = new System.Drawing.Size(262, 381);
            this.flpPropLabels.TabIndex = 0;
            this.flpPropLabels.WrapContents = false;
            // 
            // flpPropControl
            // 
            this.flpPropControl.BackColor = System.Drawing.Color.LightGray;
            this.flpPropControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpPropControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpPropControl.Location = new System.Drawing.Point(0, 0);
            this.flpPropControl.Margin = new System.Windows.Forms.Padding(1);
            this.flpPropControl.Name = "flpPropControl";
            this.flpPropControl.Size = new System.Drawing.Size(406, 381);
            this.flpPropControl.TabIndex = 0;
            this.flpPropControl.WrapContents = false;
            this.flpPropControl.Resize += new System.EventHandler(this.flpPropControl_Resize);
            // 
            // panDis
            // 
            this.panDis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panDis.Controls.Add(this.rtbDis);
            this.panDis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panDis.Location = new System.Drawing.Point(0, 0);
            this.panDis.Name = "panDis";
            this.panDis.Size = new System.Drawing.Size(670, 67);
            this.panDis.TabIndex = 0;
            // 
            // rtbDis
            // 
            this.rtbDis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbDis.Location = new System.Drawing.Point(0, 0);
            this.rtbDis.Name = "rtbDis";
            this.rtbDis.Size = new System.Drawing.Size(668, 65);
            this.rtbDis.TabIndex = 0;
            this.rtbDis.Text = "";
            // 
            // PropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.scMain);
            this.Name = "PropertyGrid";
            this.Size = new System.Drawing.Size(670, 526);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.scPropTable.Panel1.ResumeLayout(false);
            this.scPropTable.Panel2.ResumeLayout(false);
            this.scPropTable.ResumeLayout(false);
            this.scControl.Panel2.ResumeLayout(false);
            this.scControl.ResumeLayout(false);
            this.scGrid.Panel1.ResumeLayout(false);
            this.scGrid.Panel2.ResumeLayout(false);
            this.scGrid.ResumeLayout(false);
            this.panDis.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Designer
    }
}
