/*
 * Shows an on-screen keypad for editing a list of fields one at a time, drawn as a grid of round
 * keys on a panel below a text box. The caller fills the parallel public arrays and giCurrField
 * before showing the form. Load copies that field's label, value and keypad mode in, and each
 * field switch or close writes the text box back into gsFieldsVals. A tap takes two steps:
 * MouseDown records the cell and repaints only that cell highlighted, then MouseUp types the key
 * through processPushButton if the release is on the same cell and repaints the whole grid. mbMode
 * chooses both the layout drawn by mPanel_Paint and the labels from getButVal, so the two geometry
 * helpers must use the same rows and columns as the paint code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace AvtoService{
	public class bigkeys : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtEditFld;
		private System.Windows.Forms.Panel mPanel;

		/// <summary>
		/// Parallel arrays indexed by giCurrField; changeCurField wraps on the length of
		/// gsFieldsNames, so the other arrays must be at least that long.
		/// </summary>
		public string[] gsFieldsNames;
		public string[] gsFieldsLabels;
		/// <summary>
		/// Read when a field is shown and written back on field change and on close, which is where
		/// the caller finds the edited text.
		/// </summary>
		public string[] gsFieldsVals;
		/// <summary>
		/// Keypad mode per field, 0 to 5 as handled by mPanel_Paint and getButVal; type 2 is the
		/// only one whose keypad cycles through the other layouts.
		/// </summary>
		public byte[] gbFieldsType;
		public int giCurrField;

        /// <summary>
        /// Current layout: 0 digits, 1 digits with a dot, 2 and 3 lower and upper case Cyrillic, 4
        /// and 5 lower and upper case Latin.
        /// </summary>
        private byte mbMode;
		/// <summary>
		/// Column and row of the key held down; 255 in both means no key is pressed, which makes
		/// Paint draw the full grid instead of one highlighted key.
		/// </summary>
		private byte mbButX = 255;
		private byte mbButY = 255;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem mnuOk;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public bigkeys()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Loads the field selected by the caller; giCurrField must already be a valid index when
		/// the form is shown.
		/// </summary>
		private void bigkeys_Load(object sender, System.EventArgs e)
		{
			this.Text = gsFieldsLabels[giCurrField];
			txtEditFld.Text = gsFieldsVals[giCurrField];
			mbMode = gbFieldsType[giCurrField];
			// Puts the caret after the existing text, so typed keys append.
			txtEditFld.SelectionStart = txtEditFld.Text.Length;
			txtEditFld.Focus();
		}

		/// <summary>
		/// Runs on every close, so gsFieldsVals holds the edited text whichever menu item closed
		/// the form; DialogResult is what tells OK from Cancel.
		/// </summary>
		private void bigkeys_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			gsFieldsVals[giCurrField] = txtEditFld.Text;
		}

		private void bigkeys_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so the form sees these keys even while the
		/// text box has focus.
		/// </summary>
		private void bigkeys_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Up){
				changeCurField(false);
			}
			if(e.KeyCode == Keys.Down){
				changeCurField(true);
			}
			if(e.KeyCode == Keys.Return){
				changeKeyMode();
			}
		}

		/// <summary>
		/// Paints either the whole keypad or, while a key is held, only that key in its pressed
		/// look.
		/// </summary>
		private void mPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int oneButWidth = 4;
			int oneButHeight = 4;
			byte bNumOfRows = 0;
			byte bNumOfCols = 0;
			int iFontSize = 0;
			if(mbMode == 0 || mbMode == 1){
				iFontSize = 15;
				bNumOfRows = 4;
				bNumOfCols = 4;
			}
			else if(mbMode == 2 || mbMode == 3){
				iFontSize = 15;
				bNumOfRows = 6;
				bNumOfCols = 6;
			}
			else if(mbMode == 4 || mbMode == 5){
				iFontSize = 15;
				bNumOfRows = 5;
				bNumOfCols = 6;
			}
			// The grid matches the one in getCoordPushBut. A 240x239 panel in a Latin layout gives
			// cells of 240/6=40 by 239/5=47.
			oneButWidth = mPanel.Width/bNumOfCols;
			oneButHeight = mPanel.Height/bNumOfRows;
			// 255 in both coordinates means nothing is pressed, so the full grid is drawn.
			if(mbButX == 255 && mbButY == 255){
				// The grid is built in an off-screen bitmap and copied to the panel with a single
				// DrawImage call.
				Bitmap map = new Bitmap(mPanel.Width,mPanel.Height);
				using(Graphics g = Graphics.FromImage(map))
				{
					Color c = SystemColors.Window;
					g.Clear(c);
					Pen _blackPen = new Pen(Color.Black);
					SolidBrush _labelBrush = new SolidBrush(Color.Blue);
					Font ft = new Font(FontFamily.GenericSerif,iFontSize,FontStyle.Regular);
					for(byte i = 0; i < bNumOfRows; i++){
						for(byte j = 0; j < bNumOfCols; j++){
							g.DrawEllipse(_blackPen,j*oneButWidth,i*oneButHeight,oneButWidth,oneButHeight);
							string sVal = getButVal(j,i);
							// Disposes the previous brush before making the next one; the first
							// pass disposes the brush created above the loop.
							_labelBrush.Dispose();
							if(sVal == "<-" || sVal == "12" || sVal == "ab" || sVal == "аб" || sVal == "AB" || sVal == "АБ"){
								_labelBrush = new SolidBrush(Color.Red);
							}
							else{
								_labelBrush = new SolidBrush(Color.Blue);
							}
							// Offsets roughly centre the label: with a 40 by 47 cell and font size
							// 15, x = j*40 + 25/1.75 ≈ j*40 + 14.3 and y = i*47 + 32/2.5 = i*47 +
							// 12.8.
							float xBut = j*oneButWidth + (oneButWidth - iFontSize)/1.75f;
							float yBut = i*oneButHeight + (oneButHeight - iFontSize)/2.5f;
							// Two-character labels start further left (25/2.5 = 10 instead of
							// 14.3) so they stay inside the ellipse.
							if(sVal.Length == 2){
								xBut = j*oneButWidth + (oneButWidth - iFontSize)/2.5f;
							}
							g.DrawString(sVal,ft,_labelBrush,xBut,yBut);
						}
					}
					e.Graphics.DrawImage(map,0,0);
					ft.Dispose();
					_labelBrush.Dispose();
					_blackPen.Dispose();
					map.Dispose();
				}
			}
			else{
				// Only the cell rectangle passed to Invalidate in MouseDown is repainted, so the
				// rest of the grid stays as last drawn; the held key gets a red outline and a bold
				// label.
				using(Graphics g = e.Graphics)
				{
					Pen _redPen = new Pen(Color.Red);
					SolidBrush _labelBrush = new SolidBrush(Color.Blue);
					Font ft = new Font(FontFamily.GenericSerif,iFontSize,FontStyle.Bold);
					g.DrawEllipse(_redPen,mbButX*oneButWidth,mbButY*oneButHeight,oneButWidth,oneButHeight);
					string sVal = getButVal(mbButX,mbButY);
					// Control keys such as backspace and the layout switch keys keep a red label
					// when pressed.
					if(sVal == "<-" || sVal == "^" || (sVal == "v" && mbButX > 1) || sVal == "12" || sVal == "ab" || sVal == "аб" || sVal == "AB" || sVal == "АБ"){
						_labelBrush.Dispose();
						_labelBrush = new SolidBrush(Color.Red);
					}
					float xBut = mbButX*oneButWidth + (oneButWidth - iFontSize)/1.75f;
					float yBut = mbButY*oneButHeight + (oneButHeight - iFontSize)/2.5f;
					if(sVal.Length == 2){
						xBut = mbButX*oneButWidth + (oneButWidth - iFontSize)/2.5f;
					}
					g.DrawString(sVal,ft,_labelBrush,xBut,yBut);
					ft.Dispose();
					_labelBrush.Dispose();
					_redPen.Dispose();
				}
			}
		}

		/// <summary>
		/// Converts the pixel position to a cell, stores it as the held key and repaints only that
		/// cell.
		/// </summary>
		private void mPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int xMouse = e.X;
			int yMouse = e.Y;
			getCoordPushBut(ref xMouse,ref yMouse);
			mbButX = (byte)xMouse;
			mbButY = (byte)yMouse;
			// getCoordPushBut replaced the values with cell indices, so the raw pixel position is
			// loaded again for the top-left calculation.
			xMouse = e.X;
			yMouse = e.Y;
			int width = 0;
			int height = 0;
			getTopLeftCoordPushBut(ref xMouse,ref yMouse,ref width,ref height);
			mPanel.Invalidate(new Rectangle(xMouse,yMouse,width,height));
			// Blocks the UI thread for 100 ms before the handler returns; the queued repaint runs
			// after it.
			Thread.Sleep(100);
		}

		private void mPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int xMouse = e.X;
			int yMouse = e.Y;
			getCoordPushBut(ref xMouse,ref yMouse);
			// The key is typed only when the release is on the key pressed at MouseDown; the full
			// redraw then clears its highlight.
			if((byte)xMouse == mbButX && (byte)yMouse == mbButY){
				processPushButton(getButVal(mbButX,mbButY));
			}
			// Clears the held key whether or not a key was typed, so the full repaint draws the
			// normal grid.
			mbButX = 255;
			mbButY = 255;
			mPanel.Invalidate();
		}

		/// <summary>
		/// Cancel and OK differ only in DialogResult; bigkeys_Closing saves the text in both cases.
		/// </summary>
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
            DialogResult = DialogResult.Cancel;
			Close();
		}

		private void mnuOk_Click(object sender, System.EventArgs e)
		{
            DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Maps a cell to its key label for the current mbMode; cells with no key return an empty
		/// string, which Paint draws as a blank ellipse and processPushButton ignores.
		/// </summary>
		private string getButVal(byte bX, byte bY){
			string sRetVal = "";
			if(mbMode == 0 || mbMode == 1){
				if(bX == 0 && bY == 0){
					sRetVal = "7";
				}
				else if(bX == 1 && bY == 0){
					sRetVal = "8";
				}
				else if(bX == 2 && bY == 0){
					sRetVal = "9";
				}
				else if(bX == 3 && bY == 0){
					sRetVal = "<-";
				}
				else if(bX == 0 && bY == 1){
					sRetVal = "4";
				}
				else if(bX == 1 && bY == 1){
					sRetVal = "5";
				}
				else if(bX == 2 && bY == 1){
					sRetVal = "6";
				}
				else if(bX == 3 && bY == 1){
					// The switch key to the Cyrillic layout appears only in fields of type 2;
					// otherwise this cell stays empty.
					if(gbFieldsType[giCurrField] == 2){
						sRetVal = "аб";
					}
				}
				else if(bX == 0 && bY == 2){
					sRetVal = "1";
				}
				else if(bX == 1 && bY == 2){
					sRetVal = "2";
				}
				else if(bX == 2 && bY == 2){
					sRetVal = "3";
				}
				else if(bX == 0 && bY == 3){
					sRetVal = "0";
				}
				else if(bX == 1 && bY == 3 && mbMode == 1){
					sRetVal = ".";
				}
			}
			else if(mbMode == 2){
				if(bX == 0 && bY == 0){
					sRetVal = "а";
				}
				else if(bX == 1 && bY == 0){
					sRetVal = "б";
				}
				else if(bX == 2 && bY == 0){
					sRetVal = "в";
				}
				else if(bX == 3 && bY == 0){
					sRetVal = "г";
				}
				else if(bX == 4 && bY == 0){
					sRetVal = "д";
				}
				else if(bX == 5 && bY == 0){
					sRetVal = "<-";
				}
				// These are separate ifs rather than else-ifs, but each cell matches only one
				// test, so the result is the same.
				if(bX == 0 && bY == 1) {
					sRetVal = "е";
				}
				if(bX == 1 && bY == 1) {
					sRetVal = "ж";
				}
				if(bX == 2 && bY == 1) {
					sRetVal = "з";
				}
				if(bX == 3 && bY == 1) {
					sRetVal = "и";
				}
				if(bX == 4 && bY == 1) {
					sRetVal = "й";
				}
				if(bX == 5 && bY == 1) {
					sRetVal = "АБ";
				}
				if(bX == 0 && bY == 2) {
					sRetVal = "к";
				}
				if(bX == 1 && bY == 2) {
					sRetVal = "л";
				}
				if(bX == 2 && bY == 2) {
					sRetVal = "м";
				}
				if(bX == 3 && bY == 2) {
					sRetVal = "н";
				}
				if(bX == 4 && bY == 2) {
					sRetVal = "о";
				}
				if(bX == 5 && bY == 2) {
					sRetVal = "Sp";
				}
				if(bX == 0 && bY == 3) {
					sRetVal = "п";
				}
				if(bX == 1 && bY == 3) {
					sRetVal = "р";
				}
				if(bX == 2 && bY == 3) {
					sRetVal = "с";
				}
				if(bX == 3 && bY == 3) {
					sRetVal = "т";
				}
				if(bX == 4 && bY == 3) {
					sRetVal = "у";
				}
				if(bX == 5 && bY == 3) {
					sRetVal = ",";
				}
				if(bX == 0 && bY == 4) {
					sRetVal = "ф";
				}
				if(bX == 1 && bY == 4) {
					sRetVal = "х";
				}
				if(bX == 2 && bY == 4) {
					sRetVal = "ц";
				}
				if(bX == 3 && bY == 4) {
					sRetVal = "ч";
				}
				if(bX == 4 && bY == 4) {
					sRetVal = "ш";
				}
				if(bX == 5 && bY == 4) {
					sRetVal = "щ";
				}
				if(bX == 0 && bY == 5) {
					sRetVal = "ъ";
				}
				if(bX == 1 && bY == 5) {
					sRetVal = "ы";
				}
				if(bX == 2 && bY == 5) {
					sRetVal = "ь";
				}
				if(bX == 3 && bY == 5) {
					sRetVal = "э";
				}
				if(bX == 4 && bY == 5) {
					sRetVal = "ю";
				}
				if(bX == 5 && bY == 5) {
					sRetVal = "я";
				}
			}
			else if(mbMode == 3){
				if(bX == 0 && bY == 0){
					sRetVal = "А";
				}
				else if(bX == 1 && bY == 0){
					sRetVal = "Б";
				}
				else if(bX == 2 && bY == 0){
					sRetVal = "В";
				}
				else if(bX == 3 && bY == 0){
					sRetVal = "Г";
				}
				else if(bX == 4 && bY == 0){
					sRetVal = "Д";
				}
				else if(bX == 5 && bY == 0){
					sRetVal = "<-";
				}
				if(bX == 0 && bY == 1) {
					sRetVal = "Е";
				}
				if(bX == 1 && bY == 1) {
					sRetVal = "Ж";
				}
				if(bX == 2 && bY == 1) {
					sRetVal = "З";
				}
				if(bX == 3 && bY == 1) {
					sRetVal = "И";
				}
				if(bX == 4 && bY == 1) {
					sRetVal = "Й";
				}
				if(bX == 5 && bY == 1) {
					sRetVal = "ab";
				}
				if(bX == 0 && bY == 2) {
					sRetVal = "К";
				}
				if(bX == 1 && bY == 2) {
					sRetVal = "Л";
				}
				if(bX == 2 && bY == 2) {
					sRetVal = "М";
				}
				if(bX == 3 && bY == 2) {
					sRetVal = "Н";
				}
				if(bX == 4 && bY == 2) {
					sRetVal = "О";
				}
				if(bX == 5 && bY == 2) {
					sRetVal = "Sp";
				}
				if(bX == 0 && bY == 3) {
					sRetVal = "П";
				}
				if(bX == 1 && bY == 3) {
					sRetVal = "Р";
				}
				if(bX == 2 && bY == 3) {
					sRetVal = "С";
				}
				if(bX == 3 && bY == 3) {
					sRetVal = "Т";
				}
				if(bX == 4 && bY == 3) {
					sRetVal = "У";
				}
				if(bX == 5 && bY == 3) {
					sRetVal = ".";
				}
				if(bX == 0 && bY == 4) {
					sRetVal = "Ф";
				}
				if(bX == 1 && bY == 4) {
					sRetVal = "Х";
				}
				if(bX == 2 && bY == 4) {
					sRetVal = "Ц";
				}
				if(bX == 3 && bY == 4) {
					sRetVal = "Ч";
				}
				if(bX == 4 && bY == 4) {
					sRetVal = "Ш";
				}
				if(bX == 5 && bY == 4) {
					sRetVal = "Щ";
				}
				if(bX == 0 && bY == 5) {
					sRetVal = "Ъ";
				}
				if(bX == 1 && bY == 5) {
					sRetVal = "Ы";
				}
				if(bX == 2 && bY == 5) {
					sRetVal = "Ь";
				}
				if(bX == 3 && bY == 5) {
					sRetVal = "Э";
				}
				if(bX == 4 && bY == 5) {
					sRetVal = "Ю";
				}
				if(bX == 5 && bY == 5) {
					sRetVal = "Я";
				}
			}
			else if(mbMode == 4){
				if(bX == 0 && bY == 0){
					sRetVal = "a";
				}
				else if(bX == 1 && bY == 0){
					sRetVal = "b";
				}
				else if(bX == 2 && bY == 0){
					sRetVal = "c";
				}
				else if(bX == 3 && bY == 0){
					sRetVal = "d";
				}
				else if(bX == 4 && bY == 0){
					sRetVal = "e";
				}
				else if(bX == 5 && bY == 0){
					sRetVal = "<-";
				}
				else if(bX == 0 && bY == 1){
					sRetVal = "f";
				}
				else if(bX == 1 && bY == 1){
					sRetVal = "g";
				}
				else if(bX == 2 && bY == 1){
					sRetVal = "h";
				}
				else if(bX == 3 && bY == 1){
					sRetVal = "i";
				}
				else if(bX == 4 && bY == 1){
					sRetVal = "j";
				}
				else if(bX == 5 && bY == 1){
					sRetVal = "AB";
				}
				else if(bX == 0 && bY == 2){
					sRetVal = "k";
				}
				else if(bX == 1 && bY == 2){
					sRetVal = "l";
				}
				else if(bX == 2 && bY == 2){
					sRetVal = "m";
				}
				else if(bX == 3 && bY == 2){
					sRetVal = "n";
				}
				else if(bX == 4 && bY == 2){
					sRetVal = "o";
				}
				else if(bX == 5 && bY == 2){
					sRetVal = "Sp";
				}
				else if(bX == 0 && bY == 3){
					sRetVal = "p";
				}
				else if(bX == 1 && bY == 3){
					sRetVal = "q";
				}
				else if(bX == 2 && bY == 3){
					sRetVal = "r";
				}
				else if(bX == 3 && bY == 3){
					sRetVal = "s";
				}
				else if(bX == 4 && bY == 3){
					sRetVal = "t";
				}
				else if(bX == 5 && bY == 3){
					sRetVal = ".";
				}
				else if(bX == 0 && bY == 4){
					sRetVal = "u";
				}
				else if(bX == 1 && bY == 4){
					sRetVal = "v";
				}
				else if(bX == 2 && bY == 4){
					sRetVal = "w";
				}
				else if(bX == 3 && bY == 4){
					sRetVal = "x";
				}
				else if(bX == 4 && bY == 4){
					sRetVal = "y";
				}
				else if(bX == 5 && bY == 4){
					sRetVal = "z";
				}
			}
			else if(mbMode == 5){
				if(bX == 0 && bY == 0){
					sRetVal = "A";
				}
				else if(bX == 1 && bY == 0){
					sRetVal = "B";
				}
				else if(bX == 2 && bY == 0){
					sRetVal = "C";
				}
				else if(bX == 3 && bY == 0){
					sRetVal = "D";
				}
				else if(bX == 4 && bY == 0){
					sRetVal = "E";
				}
				else if(bX == 5 && bY == 0){
					sRetVal = "<-";
				}
				else if(bX == 0 && bY == 1){
					sRetVal = "F";
				}
				else if(bX == 1 && bY == 1){
					sRetVal = "G";
				}
				else if(bX == 2 && bY == 1){
					sRetVal = "H";
				}
				else if(bX == 3 && bY == 1){
					sRetVal = "I";
				}
				else if(bX == 4 && bY == 1){
					sRetVal = "J";
				}
				else if(bX == 5 && bY == 1){
					sRetVal = "12";
				}
				else if(bX == 0 && bY == 2){
					sRetVal = "K";
				}
				else if(bX == 1 && bY == 2){
					sRetVal = "L";
				}
				else if(bX == 2 && bY == 2){
					sRetVal = "M";
				}
				else if(bX == 3 && bY == 2){
					sRetVal = "N";
				}
				else if(bX == 4 && bY == 2){
					sRetVal = "O";
				}
				else if(bX == 5 && bY == 2){
					sRetVal = "Sp";
				}
				else if(bX == 0 && bY == 3){
					sRetVal = "P";
				}
				else if(bX == 1 && bY == 3){
					sRetVal = "Q";
				}
				else if(bX == 2 && bY == 3){
					sRetVal = "R";
				}
				else if(bX == 3 && bY == 3){
					sRetVal = "S";
				}
				else if(bX == 4 && bY == 3){
					sRetVal = "T";
				}
				else if(bX == 5 && bY == 3){
					sRetVal = ",";
				}
				else if(bX == 0 && bY == 4){
					sRetVal = "U";
				}
				else if(bX == 1 && bY == 4){
					sRetVal = "V";
				}
				else if(bX == 2 && bY == 4){
					sRetVal = "W";
				}
				else if(bX == 3 && bY == 4){
					sRetVal = "X";
				}
				else if(bX == 4 && bY == 4){
					sRetVal = "Y";
				}
				else if(bX == 5 && bY == 4){
					sRetVal = "Z";
				}
			}
			return sRetVal;
		}

		/// <summary>
		/// Turns pixel coordinates into column and row indices using the same grid as Paint.
		/// Example in mode 4 on a 240x239 panel: cells are 40 by 47, so a tap at (85,100) gives
		/// column 2, row 2, which is "m".
		/// </summary>
		private void getCoordPushBut(ref int iX,ref int iY){
			int width = 0;
			int height = 0;
			if(mbMode == 0 || mbMode == 1){
				width = mPanel.Width/4;
				height = mPanel.Height/4;
			}
			else if(mbMode > 1){
				width = mPanel.Width/6;
				if(mbMode == 2 || mbMode == 3){
					height = mPanel.Height/6;
				}
				else if(mbMode == 4 || mbMode == 5){
					height = mPanel.Height/5;
				}
			}
			iX = iX/width;
			iY = iY/height;
		}

		/// <summary>
		/// Rounds a pixel position down to the top-left corner of its cell and returns the cell
		/// size. Example in mode 4: (85,100) becomes (80,94) with width 40 and height 47.
		/// </summary>
		private void getTopLeftCoordPushBut(ref int iX,ref int iY,ref int iWid,ref int iHei){
			if(mbMode == 0 || mbMode == 1){
				iWid = mPanel.Width/4;
				iHei = mPanel.Height/4;
			}
			else if(mbMode > 1){
				iWid = mPanel.Width/6;
				if(mbMode == 2 || mbMode == 3){
					iHei = mPanel.Height/6;
				}
				else if(mbMode == 4 || mbMode == 5){
					iHei = mPanel.Height/5;
				}
			}
			iX = iX/iWid;
			iX = iX*iWid;
			iY = iY/iHei;
			iY = iY*iHei;
		}

		/// <summary>
		/// Applies one key to the text box: switch keys change the layout, "&lt;-" deletes, and any
		/// other non-empty label is inserted, with "Sp" inserted as a space.
		/// </summary>
		private void processPushButton(string sButton){
			// Works from the end of the selection, so inserts go after selected text rather than
			// replacing it.
			int iCurPos = txtEditFld.SelectionStart + txtEditFld.SelectionLength;
			if(iCurPos > -1 && sButton.Length > 0){
				if(sButton == "12" || sButton == "ab" || sButton == "аб" || sButton == "AB" || sButton == "АБ"){
					changeKeyMode();
				}
				else if(sButton == "<-"){
					if(iCurPos > 0){
						int delChars = txtEditFld.SelectionLength;
						if(delChars == 0){
							delChars = 1;
						}
						// Deletes the selection, or one character when nothing is selected.
						// Example: "1234" with the caret at 2 becomes "134" with the caret at 1;
						// with "23" selected it becomes "14".
						string s1 = txtEditFld.Text.Substring(0,iCurPos - delChars);
						string s2 = txtEditFld.Text.Substring(iCurPos,txtEditFld.Text.Length - iCurPos);
						txtEditFld.Text = s1 + s2;
						txtEditFld.Select(iCurPos - delChars, 0);
					}
				}
				else{
					if(sButton == "Sp"){
						sButton = " ";
					}
					// Example: "1234" with the caret at 2 and key "5" becomes "12534" with the
					// caret at 3.
					string s1 = txtEditFld.Text.Substring(0,iCurPos);
					string s2 = txtEditFld.Text.Substring(iCurPos,txtEditFld.Text.Length - iCurPos);
					txtEditFld.Text = s1 + sButton + s2;
					txtEditFld.SelectionStart = iCurPos + 1;
				}
			}
			// Returns focus to the text box after a tap on the panel.
			txtEditFld.Focus();
		}

		/// <summary>
		/// Saves the current text, moves one field down (true) or up (false) with wrap-around, then
		/// loads that field's label, value and keypad.
		/// </summary>
		private void changeCurField(bool fMode){
			gsFieldsVals[giCurrField] = txtEditFld.Text;
			if(fMode){
				giCurrField++;
				// Example with three fields: Down from index 2 goes to 0, and Up from 0 goes to 2.
				if(giCurrField > gsFieldsNames.Length - 1){
					giCurrField = 0;
				}
			}
			else{
				giCurrField--;
				if(giCurrField < 0){
					giCurrField = gsFieldsNames.Length - 1;
				}
			}
			this.Text = gsFieldsLabels[giCurrField];
			txtEditFld.Text = gsFieldsVals[giCurrField];
			mbMode = gbFieldsType[giCurrField];
			mPanel.Invalidate();
			txtEditFld.SelectionStart = txtEditFld.Text.Length;
			txtEditFld.Focus();
		}
		
		/// <summary>
		/// For type 2 fields, each call moves to the next layout in the cycle 2, 3, 4, 5, 1, 2; the
		/// switch key drawn in each layout carries the label of the next one.
		/// </summary>
		private void changeKeyMode(){
			if(gbFieldsType[giCurrField] == 2){
				mbMode++;
				if(mbMode > 5){
					mbMode = 1;
				}
			}
			else{
				// Other field types return to their own layout, so Return or a switch key does not
				// change them.
				mbMode = gbFieldsType[giCurrField];
			}
           	mPanel.Invalidate();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtEditFld = new System.Windows.Forms.TextBox();
			this.mPanel = new System.Windows.Forms.Panel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.mnuOk = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// txtEditFld
			// 
			this.txtEditFld.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtEditFld.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.txtEditFld.Location = new System.Drawing.Point(0, 0);
			this.txtEditFld.Name = "txtEditFld";
			this.txtEditFld.Size = new System.Drawing.Size(240, 29);
			this.txtEditFld.TabIndex = 0;
			this.txtEditFld.Text = "";
			// 
			// mPanel
			// 
			this.mPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mPanel.Location = new System.Drawing.Point(0, 29);
			this.mPanel.Name = "mPanel";
			this.mPanel.Size = new System.Drawing.Size(240, 239);
			this.mPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.mPanel_Paint);
			this.mPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mPanel_MouseDown);
			this.mPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mPanel_MouseUp);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			this.mainMenu1.MenuItems.Add(this.mnuOk);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = "Отмена";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// mnuOk
			// 
			this.mnuOk.Text = "ОК";
			this.mnuOk.Click += new System.EventHandler(this.mnuOk_Click);
			// 
			// bigkeys
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.mPanel);
			this.Controls.Add(this.txtEditFld);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "bigkeys";
			this.Text = "bigkeys";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.bigkeys_Closing);
			this.Load += new System.EventHandler(this.bigkeys_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.bigkeys_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.bigkeys_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
