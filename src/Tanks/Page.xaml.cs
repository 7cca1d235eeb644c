/*
 * Runs a tank game on a XAML UserControl. A DispatcherTimer started in the constructor drives each
 * tick through FireBullet, MoveTank and MoveBullets, and these read the move and fire flags that
 * the key handlers set on each Tank in canvasTanks. Bullets are BulletFire sprites pooled per tank
 * in its BltFire array and placed on canvasMain. Walls are SolidBlock children of
 * canvasSolidBlocks, built once the page has loaded. Two panels let the user create, edit and
 * remove tanks and rebind their keys, and while either panel is visible keystrokes do not reach
 * the tanks; tankCollection feeds both list boxes, and the stats panels are kept in the same order
 * so removal can use one index for both.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SilverlightColorPicker;

namespace Tanks
{
    public partial class Page : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the page: hides both settings panels, binds both list boxes to one tank
        /// collection, hooks the color picker, gives any tanks already in canvasTanks their
        /// bullets, and starts the game timer. Walls are not built here because they need the
        /// canvas's laid-out size, which Page_Loaded provides.
        /// </summary>
        public Page()
        {
            InitializeComponent();

            // Both panels start collapsed, so keyHandler accepts steering keys from the start.
            SetVisibilityOfAll(borderCreateNewTank, Visibility.Collapsed);
            SetVisibilityOfAll(borderSetPlayerControls, Visibility.Collapsed);

            tankCollection = new TankCollection();
            // Both list boxes bind to the same collection, so a tank added or removed appears in
            // the add/edit list and the controls list together.
            this.listboxAddEditTanks.DataContext = tankCollection.TanksCollection;
            this.listboxTanksPlayerControls.DataContext = tankCollection.TanksCollection;

            colorPicker.ColorSelected += new ColorPicker.ColorSelectedHandler(colorPicker_ColorSelected);

            // Only tanks declared in the markup exist at this point. Tanks created later get their
            // bullets from the single-tank overload in buttonCreateNewTank_Click.
            CreateBulletFire();

            dTimer = new System.Windows.Threading.DispatcherTimer();
            // The TimeSpan(long) constructor counts 100-nanosecond ticks, so this interval is 30
            // ticks, three microseconds. The FPS text shows how many timer ticks actually run per
            // second.
            dTimer.Interval = new TimeSpan(30);
            dTimer.Tick += new EventHandler(dTimer_Tick);
            dTimer.Start();
        }

        /// <summary>
        /// Count of timer ticks since the last FPS report; it is reset to zero each time the count
        /// is shown.
        /// </summary>
        private int _fps = 0;

        private System.Windows.Threading.DispatcherTimer dTimer;

        /// <summary>
        /// Source for both list boxes. The order of its TanksCollection is the order of entries in
        /// both lists, and it is also the order in which stats panels are appended.
        /// </summary>
        private TankCollection tankCollection;

        /// <summary>
        /// Shows or hides a settings panel together with its Grid and each of the Grid's direct
        /// children. The border's Child must be a Grid. Elements nested deeper than the Grid's
        /// children are not touched.
        /// </summary>
        private void SetVisibilityOfAll(Border border, Visibility visibility)
        {
            Grid grid = border.Child as Grid;
            
            foreach (UIElement elem in grid.Children)
                elem.Visibility = visibility;

            grid.Visibility = visibility;
            border.Visibility = visibility;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            // Layout runs first so that canvasSolidBlocks has a measured ActualWidth and
            // ActualHeight, which CreateLevelOutline uses to size and place the walls.
            this.UpdateLayout();
            CreateLevelOutline();
        }

        /// <summary>
        /// Time of the last FPS report, compared against the current time in dTimer_Tick.
        /// </summary>
        DateTime _lastFpsReport;
        void dTimer_Tick(object sender, EventArgs e)
        {
            // Firing runs before movement, so a bullet spawned this tick takes the tank's position
            // from before MoveTank changes it, and MoveBullets then advances that bullet in the
            // same tick.
            FireBullet();
            MoveTank();
            MoveBullets();

            _fps++;

            // _lastFpsReport starts at DateTime's default value, so the first tick reports at once.
            // After that, the count covers roughly one second of ticks.
            if ((DateTime.Now - _lastFpsReport).TotalSeconds >= 1)
            {
                this.textBlockFPS.Text = _fps + " FPS";
                _fps = 0;
                _lastFpsReport = DateTime.Now;
            }
        }

        /// <summary>
        /// Scratch targets for the out parameters of Utils.CalculateMovement, shared by MoveTank
        /// and MoveBullets and overwritten on each call. _tankOldX and _tankOldY hold a tank's
        /// canvas position from before the current step.
        /// </summary>
        double _bulletXSpeed, _bulletYSpeed,
                             _tankXDiff, _tankYDiff,
                             _tankOldX, _tankOldY;
        /// <summary>
        /// Moves each active tank by one tick. It sets speed from the held keys, applies friction,
        /// turns the tank, steps along its angle, and undoes the step when the tank hits a wall.
        /// </summary>
        private void MoveTank()
        {
            foreach (Tank tanky in canvasTanks.Children)
            {
                if (tanky.IsActive)
                {
                    if (tanky.IsMovForward)
                    {                                                
                        // Each held key adds 1 while speed is under the cap of 3, but the friction
                        // below takes 0.25 off in the same tick. Holding forward from rest gives
                        // 0.75, 1.75, 2.75 and then 3.5, after which speed cycles through 3.25,
                        // 3.0, 2.75 and back to 3.5.
                        if (tanky.TankSpeed < 3)
                        tanky.TankSpeed += 1;
                    }
                    if (tanky.IsMovBackward)
                    {
                        if (tanky.TankSpeed > -3)
                        tanky.TankSpeed -= 1;
                    }
                    // Holding both keys stops the tank at once. Speeds beyond ±7, which come from
                    // the wall bounce below, are zeroed instead of bled off. Any other speed
                    // drifts 0.25 toward zero per tick, so a bounce at 3.5 gives -7, which then
                    // decays as -6.75, -6.5 and so on.
                    if (tanky.IsMovForward && tanky.IsMovBackward)
                        tanky.TankSpeed = 0;
                    else if (tanky.TankSpeed > 7)
                        tanky.TankSpeed = 0;
                    else if (tanky.TankSpeed > 0)
                        tanky.TankSpeed -= .25;
                    else if (tanky.TankSpeed < -7)
                        tanky.TankSpeed = 0;
                    else if (tanky.TankSpeed < 0)
                        tanky.TankSpeed += .25;


                    // Angle changes by AngleSpeed per tick while a turn key is held, so holding
                    // both turn keys cancels out.
                    if (tanky.IsTurnLeft)
                        tanky.Angle -= tanky.AngleSpeed;
                    if (tanky.IsTurnRight)
                        tanky.Angle += tanky.AngleSpeed;

                    // Converts heading and speed into this tick's x and y step. A negative speed
                    // steps backwards along the same heading.
                    Utils.CalculateMovement(tanky.Angle, tanky.TankSpeed,
                         out _tankXDiff, out _tankYDiff);

                    // Each axis is applied only if the result stays above zero, so a step that
                    // would take an offset to zero or below is dropped for that axis alone. The
                    // right and bottom edges are held only by the wall blocks.
                    if (tanky.TankOffsetX + _tankXDiff > 0) tanky.TankOffsetX += _tankXDiff;
                    if (tanky.TankOffsetY + _tankYDiff > 0) tanky.TankOffsetY += _tankYDiff;


                    // The old canvas position is read before the new one is written, so a wall hit
                    // can restore it.
                    _tankOldX = (double)tanky.GetValue(Canvas.LeftProperty);
                    _tankOldY = (double)tanky.GetValue(Canvas.TopProperty);

                    tanky.SetValue(Canvas.LeftProperty, tanky.TankOffsetX);
                    tanky.SetValue(Canvas.TopProperty, tanky.TankOffsetY);

                    // On a hit, speed flips sign and doubles, and the offsets return to the
                    // previous position. The canvas keeps the overlapping position until the next
                    // tick writes the restored offsets. Each block that overlaps flips and doubles
                    // the speed again.
                    foreach (SolidBlock solidBlock in canvasSolidBlocks.Children)
                    {
                        if (Utils.CheckBetterCollision(tanky, tanky.buttonTank, solidBlock, solidBlock.rectangleSolidBlock))
                        {
                            tanky.TankSpeed = -tanky.TankSpeed*2;
                            tanky.TankOffsetX = _tankOldX;
                            tanky.TankOffsetY = _tankOldY;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds 5-unit strips down the left edge, along the bottom, down the right edge and along
        /// the top of canvasSolidBlocks. Every size and position comes from the canvas's
        /// ActualWidth and ActualHeight, so this must run after layout.
        /// </summary>
        private void CreateLevelOutline()
        {
       
            //Side 1.
            
            SolidBlock sbOutSide1 = new SolidBlock();
            sbOutSide1.Width = 5;
            sbOutSide1.getHeight = this.canvasSolidBlocks.ActualHeight;
            Canvas.SetLeft(sbOutSide1, 0);
            Canvas.SetTop(sbOutSide1, 0);
            canvasSolidBlocks.Children.Add(sbOutSide1);

            //Side 2.
            
            SolidBlock sbOutSide2 = new SolidBlock();
            sbOutSide2.Height = 5;
            sbOutSide2.getWidth = this.canvasSolidBlocks.ActualWidth;
            Canvas.SetLeft(sbOutSide2, 0);
            Canvas.SetTop(sbOutSide2, this.canvasSolidBlocks.ActualHeight - sbOutSide2.Height);
            canvasSolidBlocks.Children.Add(sbOutSide2);


            //Side 3.
            
            SolidBlock sbOutSide3 = new SolidBlock();
            sbOutSide3.Width = 5;
            sbOutSide3.getHeight = this.canvasSolidBlocks.ActualHeight;
            Canvas.SetLeft(sbOutSide3, this.canvasSolidBlocks.ActualWidth - sbOutSide3.Width);
            Canvas.SetTop(sbOutSide3, 0);
            canvasSolidBlocks.Children.Add(sbOutSide3);

            //Side 4.
            
            SolidBlock sbOutSide4 = new SolidBlock();
            sbOutSide4.Height = 5;
            sbOutSide4.getWidth = this.canvasSolidBlocks.ActualWidth;
            Canvas.SetLeft(sbOutSide4, 0);
            Canvas.SetTop(sbOutSide4, 0);
            canvasSolidBlocks.Children.Add(sbOutSide4);
            
        }

        /// <summary>
        /// A dead tank stays on the canvas. With IsActive false, MoveTank and FireBullet skip it,
        /// MoveBullets switches off its bullets, and other tanks' bullets pass through it without
        /// doing damage.
        /// </summary>
        private void TankDead(Tank tanky)
        {
            tanky.IsActive = false;
        }

        /// <summary>
        /// Gives each tank currently in canvasTanks a pool of NumberOfBullets inactive bullets,
        /// each added to canvasMain once. Firing reuses these sprites instead of creating new ones.
        /// </summary>
        private void CreateBulletFire()
        {
            foreach (Tank tanky in this.canvasTanks.Children)
            {
                tanky.BltFire = new BulletFire[tanky.NumberOfBullets];

                for (int i = 0; i < tanky.NumberOfBullets; i++)
                {
                    tanky.BltFire[i] = new BulletFire();
                    tanky.BltFire[i].IsActive = false;
                    this.canvasMain.Children.Add(tanky.BltFire[i]);
                }
            }
        }

        /// <summary>
        /// Does the same as the loop above for one tank. It replaces the tank's BltFire array
        /// without removing the old bullets from canvasMain, so a caller whose tank already had
        /// bullets removes the old ones itself, as buttonApplyNewTankSettings_Click does.
        /// </summary>
        private void CreateBulletFire(Tank tanky)
        {
                tanky.BltFire = new BulletFire[tanky.NumberOfBullets];

                for (int i = 0; i < tanky.NumberOfBullets; i++)
                {
                    tanky.BltFire[i] = new BulletFire();
                    tanky.BltFire[i].IsActive = false;
                    this.canvasMain.Children.Add(tanky.BltFire[i]);
                }
        }

        /// <summary>
        /// While the fire key is held, FirePauser counts down once per tick. At zero, the first
        /// inactive bullet in the pool is launched and the countdown restarts from that bullet's
        /// FirePauser, so with a value of 10 a held key fires on every eleventh tick. If every
        /// bullet is in flight nothing fires and the counter stays at zero, so the next freed
        /// bullet leaves at once.
        /// </summary>
        private void FireBullet()
        {
            foreach (Tank tanky in this.canvasTanks.Children)
            {
                if (tanky.IsActive)
                {
                    if (tanky.IsFiring)
                    {
                        if (tanky.FirePauser > 0)
                            tanky.FirePauser -= 1;
                        else
                        {
                            foreach (BulletFire bltFire in tanky.BltFire)
                            {
                                if (!bltFire.IsActive)
                                {
                                    // Centers the bullet on the tank by adding half of each size
                                    // difference: a 40-wide tank at left 100 with a 6-wide bullet
                                    // gives x = 100 + 20 - 3 = 117.
                                    bltFire.x = (double)tanky.GetValue(Canvas.LeftProperty) + tanky.Width/2 - bltFire.Width/2;
                                    bltFire.y = (double)tanky.GetValue(Canvas.TopProperty) + tanky.Height/2 - bltFire.Height/2;
                                    bltFire.Direction = tanky.Angle;
                                    bltFire.IsActive = true;
                                    tanky.FirePauser = bltFire.FirePauser;

                                    // Stops after one launch, so each tank fires at most one
                                    // bullet per tick.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Advances the flying bullets of each active tank by one step and resolves their hits. All
        /// bullets of an inactive tank are switched off.
        /// </summary>
        private void MoveBullets()
        {
            foreach (Tank tanky in this.canvasTanks.Children)
            {
                if (tanky.IsActive)
                {
                    foreach (BulletFire bltFire in tanky.BltFire)
                    {
                        if (bltFire.IsActive)
                        {
                            // Direction and Velocity are turned into a per-tick step on every
                            // call, so a bullet keeps the heading its tank had when it fired.
                            Utils.CalculateMovement(bltFire.Direction, bltFire.Velocity, out _bulletXSpeed, out _bulletYSpeed);
                            bltFire.XSpeed = _bulletXSpeed;
                            bltFire.YSpeed = _bulletYSpeed;

                            // The edge test uses the bullet's x and y and runs before the move. A
                            // bullet switched off here still takes this tick's step and goes
                            // through the hit checks below.
                            if (IsSpriteOffMainCanvas(bltFire))
                                bltFire.IsActive = false;

                            bltFire.SetValue(Canvas.LeftProperty, (double)bltFire.GetValue(Canvas.LeftProperty) + bltFire.XSpeed);
                            bltFire.SetValue(Canvas.TopProperty, (double)bltFire.GetValue(Canvas.TopProperty) + bltFire.YSpeed);

                            // A bullet is never tested against its own tank. Hitting an active
                            // tank subtracts BulletDamage and switches the bullet off, and the
                            // tank is marked dead once its health reaches zero or less. Inactive
                            // tanks are passed through.
                            foreach (Tank otherTanky in this.canvasTanks.Children)
                            {
                                if (!tanky.Equals(otherTanky))
                                {
                                    if (Utils.CheckCollision(bltFire, otherTanky))
                                    {
                                        if (otherTanky.IsActive)
                                        {
                                            otherTanky.CurrentHealth -= bltFire.BulletDamage;
                                            bltFire.IsActive = false;

                                            if (otherTanky.CurrentHealth <= 0)
                                                this.TankDead(otherTanky);
                                        }
                                    }
                                }
                            }

                            // Any overlap with a wall block switches the bullet off.
                            foreach (SolidBlock solidBlock in canvasSolidBlocks.Children)
                            {
                                if (Utils.CheckCollision(bltFire, solidBlock))
                                {
                                    bltFire.IsActive = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (BulletFire bltFire in tanky.BltFire)
                    {
                        if (bltFire.IsActive)
                            bltFire.IsActive = false;
                    }
                }
            }
        }

        #region keyboard

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            keyHandler(e.Key, true);
        }

        private void Page_KeyUp(object sender, KeyEventArgs e)
        {
            keyHandler(e.Key, false);
        }

        /// <summary>
        /// Shared by key down and key up: each flag follows its key's state and is true while the
        /// key is held. Keys are ignored while either settings panel is visible, so keys typed
        /// there do not reach the tanks. Each tank is checked, so tanks bound to the same key all
        /// respond.
        /// </summary>
        private void keyHandler(System.Windows.Input.Key key, bool isDown)
        {
            if (this.borderSetPlayerControls.Visibility != Visibility.Visible &&
                this.borderCreateNewTank.Visibility != Visibility.Visible)
            {
                foreach (Tank tanky in this.canvasTanks.Children)
                {
                    if (key.Equals(tanky.FireKey))
                        tanky.IsFiring = isDown;

                    if (key.Equals(tanky.ForwardKey))
                        tanky.IsMovForward = isDown;

                    if (key.Equals(tanky.BackwardKey))
                        tanky.IsMovBackward = isDown;

                    if (key.Equals(tanky.LeftKey))
                        tanky.IsTurnLeft = isDown;

                    if (key.Equals(tanky.RightKey))
                        tanky.IsTurnRight = isDown;
                }
            }
        }



        #endregion

        #region Create / Update Tank Functionality

        private void buttonAddTank_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfAll(borderCreateNewTank, Visibility.Visible);
        }

        /// <summary>
        /// Refreshes the current-value fields for the selected tank and copies its button
        /// background onto the remove button.
        /// </summary>
        private void listboxNewTankControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCurrentTankValues();
         
            if ( this.listboxAddEditTanks.SelectedItem != null)
                this.buttonRemoveTank.Background = (this.listboxAddEditTanks.SelectedItem as Tank).buttonTank.Background;
        }

        /// <summary>
        /// Reads each field in its own try block so every bad entry is reported at once, and an
        /// empty field keeps the default set below. The tank is built only when no field failed:
        /// bullets "abc" and health "x" give two error lines and no tank.
        /// </summary>
        private void buttonCreateNewTank_Click(object sender, RoutedEventArgs e)
        {
            string errorMsg = "";

            string tankName = "New Tank";
            int numberOfBullets = 1;
            double maxHealth = 100;
            double tankOffsetX = 10;
            double tankOffsetY = 10;
            double angleSpeed = 2;

            try 
	        {	        
                if (!settableInputTankName.NewValue.Equals(string.Empty))
                    tankName = (settableInputTankName.NewValue);
	        }
	        catch (Exception ex)
	        {
                errorMsg = setupErrorMsg(settableInputTankName.Title, errorMsg, ex.Message);
	        }

            try
            {
                if (!settableInputNumBullets.NewValue.Equals(string.Empty))
                    numberOfBullets = Convert.ToInt32(settableInputNumBullets.NewValue);
            }
            catch (Exception ex)
            {
                errorMsg = setupErrorMsg(settableInputNumBullets.Title, errorMsg, ex.Message);
            }

            try
            {
                if (!settableInputMaxHealth.NewValue.Equals(string.Empty))
                    maxHealth = Convert.ToDouble(settableInputMaxHealth.NewValue);
            }
            catch (Exception ex)
            {
                errorMsg = setupErrorMsg(settableInputMaxHealth.Title, errorMsg, ex.Message);
            }

            try
            {
                if (!settableInputXOffset.NewValue.Equals(string.Empty))
                    tankOffsetX = Convert.ToDouble(settableInputXOffset.NewValue);
            }
            catch (Exception ex)
            {
                errorMsg = setupErrorMsg(settableInputXOffset.Title, errorMsg, ex.Message);
            }

            try
            {
                if (!settableInputYOffset.NewValue.Equals(string.Empty))
                    tankOffsetY = Convert.ToDouble(settableInputYOffset.NewValue);
            }
            catch (Exception ex)
            {
                errorMsg = setupErrorMsg(settableInputYOffset.Title, errorMsg, ex.Message);
            }


            try
            {
                if (!settableInputAngleSpeed.NewValue.Equals(string.Empty))
                    angleSpeed = Convert.ToDouble(settableInputAngleSpeed.NewValue);
            }
            catch (Exception ex)
            {
                errorMsg = setupErrorMsg(settableInputAngleSpeed.Title, errorMsg, ex.Message);
            }

            // An empty message here also clears any error left from an earlier attempt.
            this.textBlockNewTankError.Text = errorMsg;

            if (errorMsg == "")
            {
                Tank tank = new Tank();
                tank.TankName = tankName;
                tank.NumberOfBullets = numberOfBullets;
                tank.MaximumHealth = maxHealth;
                tank.TankOffsetX = tankOffsetX;
                tank.TankOffsetY = tankOffsetY;
                tank.AngleSpeed = angleSpeed;

                // Adds the tank to the collection and to canvasTanks together. It is then selected
                // in the list, and UpdateCurrentTankValues fills the current-value fields from it.
                this.tankCollection.TanksCollection.Add(tank);
                canvasTanks.Children.Add(tank);
                this.listboxAddEditTanks.SelectedItem =
                        this.listboxAddEditTanks.Items[this.listboxAddEditTanks.Items.IndexOf(tank)];
                this.listboxAddEditTanks.Focus();
                UpdateCurrentTankValues();

                ClearOldTankValuesVisually();
                // Keys, bullets and full health are set once the tank is on the canvas. The bullet
                // pool is sized by NumberOfBullets, which was set above.
                SetDefaultKeyboardControls(tank);
                CreateBulletFire(tank);
                tank.CurrentHealth = tank.MaximumHealth;

                // Stats panels are appended in the same order as the collection, and
                // buttonRemoveTank_Click relies on that when it removes both by one shared index.
                this.wrapPanelPlayerStats.Children.Add(tank.UsrStat);
            }
        }


        /// <summary>
        /// Each field is written to the selected tank as soon as it parses, so a failing field
        /// leaves every other valid field applied. The current-value display and the input boxes
        /// are refreshed only when all fields succeeded.
        /// </summary>
        private void buttonApplyNewTankSettings_Click(object sender, RoutedEventArgs e)
        {
            if (this.listboxAddEditTanks.SelectedItem != null)
            {
                string errorMsg = "";

                try
                {
                    if (!settableInputTankName.NewValue.Equals(string.Empty))
                        (this.listboxAddEditTanks.SelectedItem as Tank).TankName = (settableInputTankName.NewValue);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputTankName.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputNumBullets.NewValue.Equals(string.Empty))
                    {
                        (this.listboxAddEditTanks.SelectedItem as Tank).NumberOfBullets = Convert.ToInt32(settableInputNumBullets.NewValue);
                        // A changed bullet count gets a fresh bullet array sized to match. Once it
                        // exists, the old bullets, flying or not, leave the canvas.
                        BulletFire[] oldBltFire = (this.listboxAddEditTanks.SelectedItem as Tank).BltFire;
                        CreateBulletFire(this.listboxAddEditTanks.SelectedItem as Tank);
                        foreach (BulletFire bltFire in oldBltFire)
                            this.canvasMain.Children.Remove(bltFire);
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputNumBullets.Title, errorMsg, ex.Message);
                }

                try
                {
                    // A new maximum also refills current health to that maximum.
                    if (!settableInputMaxHealth.NewValue.Equals(string.Empty))
                        {
                            (this.listboxAddEditTanks.SelectedItem as Tank).MaximumHealth = Convert.ToDouble(settableInputMaxHealth.NewValue);
                            (this.listboxAddEditTanks.SelectedItem as Tank).CurrentHealth = (this.listboxAddEditTanks.SelectedItem as Tank).MaximumHealth;
                        }
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputMaxHealth.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputXOffset.NewValue.Equals(string.Empty))
                    {
                        (this.listboxAddEditTanks.SelectedItem as Tank).TankOffsetX = Convert.ToDouble(settableInputXOffset.NewValue);
                        
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputXOffset.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputYOffset.NewValue.Equals(string.Empty))
                    {
                        (this.listboxAddEditTanks.SelectedItem as Tank).TankOffsetY = Convert.ToDouble(settableInputYOffset.NewValue);
                        
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputYOffset.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputAngleSpeed.NewValue.Equals(string.Empty))
                    {
                        (this.listboxAddEditTanks.SelectedItem as Tank).AngleSpeed = Convert.ToDouble(settableInputAngleSpeed.NewValue);

                    }
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputAngleSpeed.Title, errorMsg, ex.Message);
                }

                this.textBlockNewTankError.Text = errorMsg;

                if (errorMsg == "")
                {
                    UpdateCurrentTankValues();

                    ClearOldTankValuesVisually();
                }
            }
            else
                this.textBlockNewTankError.Text = "Please select a tank from the list at the top.";
        }

        /// <summary>
        /// Removes the selected tank's bullets from canvasMain and the tank from canvasTanks, then
        /// removes the stats panel and collection entry at its list index; that index is read
        /// before any removal. The same position is then selected if it still exists, otherwise the
        /// one before it: removing index 2 of 3 selects index 1.
        /// </summary>
        private void buttonRemoveTank_Click(object sender, RoutedEventArgs e)
        {
            if (this.listboxAddEditTanks.SelectedItem != null)
            {
                int index = this.listboxAddEditTanks.SelectedIndex;
                foreach (BulletFire bltFire in (this.listboxAddEditTanks.SelectedItem as Tank).BltFire)
                    this.canvasMain.Children.Remove(bltFire);
                this.canvasTanks.Children.Remove(this.listboxAddEditTanks.SelectedItem as Tank);
                // Relies on the stats panel order matching the collection order.
                this.wrapPanelPlayerStats.Children.RemoveAt(index);
                this.tankCollection.TanksCollection.RemoveAt(index);

                // With no tanks left, no new selection is made.
                if (this.listboxAddEditTanks.Items.Count > 0)
                {
                    if (index <= this.listboxAddEditTanks.Items.Count - 1)
                        this.listboxAddEditTanks.SelectedItem = this.listboxAddEditTanks.Items[index];
                    else
                        this.listboxAddEditTanks.SelectedItem = this.listboxAddEditTanks.Items[index - 1];

                    this.listboxAddEditTanks.Focus();
                }

            }
            else
                this.textBlockNewTankError.Text = "Please select a tank from the list to the left.";
        }

        private void buttonCloseNewTankControl_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfAll(borderCreateNewTank, Visibility.Collapsed);
        }

        #endregion

        #region Player Control Functionality

        private void buttonSetPlayerControls_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfAll(borderSetPlayerControls, Visibility.Visible);
        }

        private void listboxTanksPlayerControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCurrentKeyboardValues();
        }

        /// <summary>
        /// Parses each key name case-insensitively into a Key value, so "space" becomes Key.Space.
        /// A name that is not a Key member throws and is reported under that field's title. As with
        /// tank settings, valid fields are applied even when another field fails.
        /// </summary>
        private void buttonApplyUserSettings_Click(object sender, RoutedEventArgs e)
        {
            

            if (this.listboxTanksPlayerControls.SelectedItem != null)
            {
                string errorMsg = "";

                try
                {
                    if (!settableInputShoot.NewValue.Equals(string.Empty))
                        (this.listboxTanksPlayerControls.SelectedItem as Tank).FireKey = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), settableInputShoot.NewValue, true);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputShoot.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputForward.NewValue.Equals(string.Empty))
                        (this.listboxTanksPlayerControls.SelectedItem as Tank).ForwardKey = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), settableInputForward.NewValue, true);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputForward.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputBackward.NewValue.Equals(string.Empty))
                        (this.listboxTanksPlayerControls.SelectedItem as Tank).BackwardKey = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), settableInputBackward.NewValue, true);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputBackward.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputLeft.NewValue.Equals(string.Empty))
                        (this.listboxTanksPlayerControls.SelectedItem as Tank).LeftKey = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), settableInputLeft.NewValue, true);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputLeft.Title, errorMsg, ex.Message);
                }

                try
                {
                    if (!settableInputRight.NewValue.Equals(string.Empty))
                        (this.listboxTanksPlayerControls.SelectedItem as Tank).RightKey = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), settableInputRight.NewValue, true);
                }
                catch (Exception ex)
                {
                    errorMsg = setupErrorMsg(settableInputRight.Title, errorMsg, ex.Message);
                }

                // An empty message clears any earlier error text.
                this.textBlockError.Text = errorMsg;

                if (errorMsg == "")
                {
                    UpdateCurrentKeyboardValues();
                    ClearOldKeyboardValuesVisually();
                    
                }
            }
            else
                this.textBlockError.Text = "Please select a tank from the list at the top.";
        }

        private void buttonClosePlayerControls_Click(object sender, RoutedEventArgs e)
        {
           SetVisibilityOfAll(borderSetPlayerControls, Visibility.Collapsed);
        }

        #endregion

        #region color picker

        private void buttonChooseColor_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfAll(borderColorPicker, Visibility.Visible);
        }

        /// <summary>
        /// Recolors the selected tank through its TankBrush and mirrors the tank button's
        /// background onto the remove button. With nothing selected, the chosen color is dropped.
        /// </summary>
        private void colorPicker_ColorSelected(Color c)
        {
            if (this.listboxAddEditTanks.SelectedItem != null)
            {
                (this.listboxAddEditTanks.SelectedItem as Tank).TankBrush = new SolidColorBrush(c);
                this.buttonRemoveTank.Background = (this.listboxAddEditTanks.SelectedItem as Tank).buttonTank.Background;
            }
        }

        private void buttonCloseColorPicker_Click(object sender, RoutedEventArgs e)
        {
            SetVisibilityOfAll(borderColorPicker, Visibility.Collapsed);
        }

        #endregion


        #region Utilities


        /// <summary>
        /// Returns true when the sprite's x or y is negative, or when its position plus twice its
        /// size passes the canvas edge. With width 10 on a 500-wide canvas, x = 480 gives 500 and
        /// stays in, while x = 481 gives 501 and counts as off.
        /// </summary>
        public bool IsSpriteOffMainCanvas(SpriteBase sprite)
        {
            if (sprite.x < 0 || sprite.y < 0 || sprite.x  + 2 * sprite.Width > this.canvasMain.ActualWidth || sprite.y + 2 * sprite.Height > this.canvasMain.ActualHeight)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows the selected tank's key bindings as their Key names, or blanks them when nothing
        /// is selected.
        /// </summary>
        private void UpdateCurrentKeyboardValues()
        {
            if (this.listboxTanksPlayerControls.SelectedItem != null)
            {
                settableInputShoot.CurrentValue = 
                    (this.listboxTanksPlayerControls.SelectedItem as Tank).FireKey.ToString();
                settableInputForward.CurrentValue =
                    (this.listboxTanksPlayerControls.SelectedItem as Tank).ForwardKey.ToString();
                settableInputBackward.CurrentValue =
                    (this.listboxTanksPlayerControls.SelectedItem as Tank).BackwardKey.ToString();
                settableInputLeft.CurrentValue =
                    (this.listboxTanksPlayerControls.SelectedItem as Tank).LeftKey.ToString();
                settableInputRight.CurrentValue =
                    (this.listboxTanksPlayerControls.SelectedItem as Tank).RightKey.ToString();
            }
            else
            {
                settableInputShoot.CurrentValue = string.Empty;
                settableInputForward.CurrentValue = string.Empty;
                settableInputBackward.CurrentValue = string.Empty;
                settableInputLeft.CurrentValue = string.Empty;
                settableInputRight.CurrentValue = string.Empty;
 
            }
        }

        /// <summary>
        /// Empties only the new-value boxes; the current values stay shown.
        /// </summary>
        private void ClearOldKeyboardValuesVisually()
        {
            settableInputShoot.ClearNewValueTextBox();
            settableInputForward.ClearNewValueTextBox();
            settableInputBackward.ClearNewValueTextBox();
            settableInputLeft.ClearNewValueTextBox();
            settableInputRight.ClearNewValueTextBox();
        }

        /// <summary>
        /// Shows the selected tank's settings as text, or blanks them when nothing is selected.
        /// </summary>
        private void UpdateCurrentTankValues()
        {
            if (this.listboxAddEditTanks.SelectedItem != null)
            {
                settableInputTankName.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).TankName;
                settableInputNumBullets.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).NumberOfBullets.ToString();
                settableInputMaxHealth.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).MaximumHealth.ToString();
                settableInputXOffset.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).TankOffsetX.ToString();
                settableInputYOffset.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).TankOffsetY.ToString();
                settableInputAngleSpeed.CurrentValue =
                    (this.listboxAddEditTanks.SelectedItem as Tank).AngleSpeed.ToString();
            }
            else
            {
                settableInputTankName.CurrentValue = string.Empty;
                settableInputNumBullets.CurrentValue = string.Empty;
                settableInputMaxHealth.CurrentValue = string.Empty;
                settableInputXOffset.CurrentValue = string.Empty;
                settableInputYOffset.CurrentValue = string.Empty;
                settableInputAngleSpeed.CurrentValue = string.Empty;
            }
        }

        private void ClearOldTankValuesVisually()
        {
            settableInputTankName.ClearNewValueTextBox();
            settableInputNumBullets.ClearNewValueTextBox();
            settableInputMaxHealth.ClearNewValueTextBox();
            settableInputXOffset.ClearNewValueTextBox();
            settableInputYOffset.ClearNewValueTextBox();
            settableInputAngleSpeed.ClearNewValueTextBox();
        }

        /// <summary>
        /// Every new tank gets these same keys, so several tanks respond together until they are
        /// rebound.
        /// </summary>
        private void SetDefaultKeyboardControls(Tank tanky)
        {
            tanky.FireKey = Key.Space;
            tanky.ForwardKey = Key.Up;
            tanky.BackwardKey = Key.Down;
            tanky.LeftKey = Key.Left;
            tanky.RightKey = Key.Right;
        }

        /// <summary>
        /// Joins error lines with a carriage return, and the first line has none: "Health: bad"
        /// becomes "Health: bad\rBullets: bad" after a second error.
        /// </summary>
        private string setupErrorMsg(string valWithError, string errorMsg, string exMsg)
        {
            if (errorMsg == "")
                return errorMsg + valWithError + ": " + exMsg;
            else
                return errorMsg + '\r' + valWithError + ": " + exMsg;
        }


        #endregion


        /// <summary>
        /// Raises PropertyChanged for the named property when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }


}
