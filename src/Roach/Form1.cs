/*
 * Loads a maze map chosen by the user, draws it as tiles with the creature on top, and lets
 * buttons turn or step it. Each handler first updates Roach, then redraws the whole bitmap frame
 * by frame. It then redraws at the settled cell and refreshes the status label. DrawMaze needs
 * Maze and RoachImage, which are set only after a map loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Drawing2D;
using Sydenix;

namespace Roach
{
	public class Form1 : System.Windows.Forms.Form
	{
		public int TileSize=48;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox RoachMaze;

		public Lab Maze;
		private System.Windows.Forms.ImageList MyImages;
		public Sydenix.Roach Tarakan;
		public System.Drawing.Image RoachImage;
		private System.Windows.Forms.Button TurnLeft;
		private System.Windows.Forms.Button TurnRight;
		private System.Windows.Forms.Button GoButton;
		private System.Windows.Forms.GroupBox ControlPanel;
		private System.Windows.Forms.Label OutputLabel;
		private System.Windows.Forms.ImageList Icons;
		private System.Windows.Forms.OpenFileDialog OpenMapDialog;
		
		public Form1()
		{
			InitializeComponent();
			// Cancelling the dialog leaves no map: the window is left without one, and Main does
			// not run it.
			if(OpenMapDialog.ShowDialog()!=DialogResult.OK)
				return;
			Maze=new Lab(OpenMapDialog.FileName);
			Tarakan=new Sydenix.Roach(Maze);
			// Image index 2 is the creature, while indices 0 and 1 are the tiles DrawMaze uses for
			// map characters '0' and '1'.
			RoachImage=MyImages.Images[2];
			RoachMaze.Width=Maze.MAP_WIDTH*TileSize;
			RoachMaze.Height=Maze.MAP_HEIGHT*TileSize;
			RoachMaze.Top=0;
			ControlPanel.Left=RoachMaze.Left=0;
			ControlPanel.Width=RoachMaze.Width;
			Width=RoachMaze.Width+10;
			Height=RoachMaze.Height+ControlPanel.Height+35;
			ControlPanel.Top=RoachMaze.Top+RoachMaze.Height;
			OutputResults();
			RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),0);
		}

		private void OutputResults()
		{
			// Directions 0 to 3 are up, right, down and left. GetWall gives the distance to the
			// nearest wall within MAX_VIEW, 1 at the map edge, or -1 when none is seen.
			OutputLabel.Text="Состояние Таракана:\nx:"+Tarakan.GetX()+
							 " y:"+Tarakan.GetY()+
							 "\nНаправление:"+Tarakan.GetDir()+
							 "\nСтена сверху:"+Maze.GetWall(Tarakan.GetX(),Tarakan.GetY(),0)+
							 "\nСтена справа:"+Maze.GetWall(Tarakan.GetX(),Tarakan.GetY(),1)+
							 "\nСтена снизу:" +Maze.GetWall(Tarakan.GetX(),Tarakan.GetY(),2)+
							 "\nСтена слева:"+Maze.GetWall(Tarakan.GetX(),Tarakan.GetY(),3);
		}
		
		/// <summary>
		/// Finds a tile corner sqrt(0.5) tiles from the centre at Angle+π/4, and y subtracts the
		/// sine because screen y grows downward. For Angle 0 and Coord 2, x is (2+0.5+0.5)*48=144.
		/// </summary>
		private double TransformCoords(float Coord,double Angle,char Type)//Возвращает координаты вершин треугольника
		{
			if(Type=='x')
				return (Coord+0.5f+Math.Sqrt(0.5)*Math.Cos(Angle+Math.PI/4))*TileSize;
			return (Coord+0.5f-Math.Sqrt(0.5)*Math.Sin(Angle+Math.PI/4))*TileSize;
		}
		private Bitmap DrawMaze(float RoachPosX,float RoachPosY,float Angle)//Рисует лабиринт и роуча
		{
			Bitmap MazeBitmap;
			MazeBitmap=new Bitmap(Maze.MAP_WIDTH*TileSize,Maze.MAP_HEIGHT*TileSize);
			Graphics MazeImage=Graphics.FromImage(MazeBitmap);
			// Each map character's digit picks the tile image, and stopping at MAP_WIDTH keeps a
			// trailing '\r' from being read.
			for(int i=0;i<Maze.MAP_HEIGHT;i++)
				for(int j=0;j<Maze.MAP_WIDTH;j++)
					MazeImage.DrawImage(MyImages.Images[Convert.ToInt32(Maze.Map[i][j].ToString())],
																j*TileSize,i*TileSize,TileSize,TileSize);
			// At angle 0 these are the tile's top-right, bottom-right and top-left corners, which
			// DrawImage uses as the image's upper-left, upper-right and lower-left corners. A
			// nonzero angle rotates all three about the tile centre.
			Point[] RoachPoints = 
			{
				new Point((int)TransformCoords(RoachPosX,Angle,'x'),(int)TransformCoords(RoachPosY,Angle,'y')),
				new Point((int)TransformCoords(RoachPosX,Angle-Math.PI/2,'x'),(int)TransformCoords(RoachPosY,Angle-Math.PI/2,'y')),
				new Point((int)TransformCoords(RoachPosX,Angle+Math.PI/2,'x'),(int)TransformCoords(RoachPosY,Angle+Math.PI/2,'y'))
				};
			MazeImage.DrawImage(RoachImage,RoachPoints);
			MazeImage.Dispose();
			return MazeBitmap;
		}


		protected override void Dispose( bool disposing )
		{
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.MyImages = new System.Windows.Forms.ImageList(this.components);
			this.GoButton = new System.Windows.Forms.Button();
			this.RoachMaze = new System.Windows.Forms.PictureBox();
			this.OutputLabel = new System.Windows.Forms.Label();
			this.TurnLeft = new System.Windows.Forms.Button();
			this.Icons = new System.Windows.Forms.ImageList(this.components);
			this.TurnRight = new System.Windows.Forms.Button();
			this.ControlPanel = new System.Windows.Forms.GroupBox();
			this.OpenMapDialog = new System.Windows.Forms.OpenFileDialog();
			this.ControlPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MyImages
			// 
			this.MyImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.MyImages.ImageSize = new System.Drawing.Size(48, 48);
			this.MyImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MyImages.ImageStream")));
			this.MyImages.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// GoButton
			// 
			this.GoButton.Dock = System.Windows.Forms.DockStyle.Top;
			this.GoButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.GoButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.GoButton.Location = new System.Drawing.Point(3, 16);
			this.GoButton.Name = "GoButton";
			this.GoButton.Size = new System.Drawing.Size(154, 23);
			this.GoButton.TabIndex = 1;
			this.GoButton.Text = "Шагнуть";
			this.GoButton.Click += new System.EventHandler(this.GoButton_Click);
			// 
			// RoachMaze
			// 
			this.RoachMaze.BackColor = System.Drawing.SystemColors.Control;
			this.RoachMaze.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RoachMaze.Location = new System.Drawing.Point(8, 8);
			this.RoachMaze.Name = "RoachMaze";
			this.RoachMaze.Size = new System.Drawing.Size(192, 80);
			this.RoachMaze.TabIndex = 3;
			this.RoachMaze.TabStop = false;
			// 
			// OutputLabel
			// 
			this.OutputLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OutputLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.OutputLabel.Location = new System.Drawing.Point(3, 61);
			this.OutputLabel.Name = "OutputLabel";
			this.OutputLabel.Size = new System.Drawing.Size(154, 88);
			this.OutputLabel.TabIndex = 4;
			this.OutputLabel.Text = "Сюда выводится состояние таракана";
			// 
			// TurnLeft
			// 
			this.TurnLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.TurnLeft.Image = ((System.Drawing.Bitmap)(resources.GetObject("TurnLeft.Image")));
			this.TurnLeft.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.TurnLeft.ImageIndex = 0;
			this.TurnLeft.ImageList = this.Icons;
			this.TurnLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.TurnLeft.Location = new System.Drawing.Point(3, 39);
			this.TurnLeft.Name = "TurnLeft";
			this.TurnLeft.TabIndex = 6;
			this.TurnLeft.Text = "Налево";
			this.TurnLeft.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.TurnLeft.Click += new System.EventHandler(this.TurnLeft_Click);
			// 
			// Icons
			// 
			this.Icons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.Icons.ImageSize = new System.Drawing.Size(16, 16);
			this.Icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Icons.ImageStream")));
			this.Icons.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// TurnRight
			// 
			this.TurnRight.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.TurnRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.TurnRight.Image = ((System.Drawing.Bitmap)(resources.GetObject("TurnRight.Image")));
			this.TurnRight.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.TurnRight.ImageIndex = 1;
			this.TurnRight.ImageList = this.Icons;
			this.TurnRight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.TurnRight.Location = new System.Drawing.Point(82, 39);
			this.TurnRight.Name = "TurnRight";
			this.TurnRight.TabIndex = 7;
			this.TurnRight.Text = "Направо";
			this.TurnRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.TurnRight.Click += new System.EventHandler(this.TurnRight_Click);
			// 
			// ControlPanel
			// 
			this.ControlPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.TurnLeft,
																						this.TurnRight,
																						this.GoButton,
																						this.OutputLabel});
			this.ControlPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.ControlPanel.Location = new System.Drawing.Point(8, 104);
			this.ControlPanel.Name = "ControlPanel";
			this.ControlPanel.Size = new System.Drawing.Size(160, 152);
			this.ControlPanel.TabIndex = 8;
			this.ControlPanel.TabStop = false;
			this.ControlPanel.Text = "Панель управления Тараканом";
			// 
			// OpenMapDialog
			// 
			this.OpenMapDialog.DefaultExt = "klz";
			this.OpenMapDialog.Filter = "Tarakan maps|*.klz";
			this.OpenMapDialog.Title = "Открытие карты";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 420);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ControlPanel,
																		  this.RoachMaze});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "Таракан";
			this.ControlPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main() 
		{
			Form1 Window=new Form1();
			if(Window.Maze!=null)
				Application.Run(Window);
		}

		private void TurnLeft_Click(object sender, System.EventArgs e)
		{
			Tarakan.TurnLeft();
			// Speed 0.1 gives steps of 0.1π, so about five frames sweep k to a quarter turn, and a
			// positive k turns counterclockwise on screen.
			for(float k=0;k<=Math.PI/2;k+=Convert.ToSingle(Tarakan.GetSpeed()*Math.PI))
			{
				RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),k);
				RoachMaze.Update();
			}
			// The quarter turn is baked into RoachImage itself, so the final draw at angle 0 shows
			// the new heading.
			RoachImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
			RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),0);
			OutputResults();
		}

		private void TurnRight_Click(object sender, System.EventArgs e)
		{
			Tarakan.TurnRight();
			for(float k=0;k<=Math.PI/2;k+=Convert.ToSingle(Tarakan.GetSpeed()*Math.PI))
			{
				RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),-k);
				RoachMaze.Update();
			}
			RoachImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
			RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),0);
			OutputResults();
		}

		private void GoButton_Click(object sender, System.EventArgs e)
		{
			// Step() moves the integer cell at once and leaves FloatX and FloatY on the old cell.
			// It returns false at a wall or the map edge, and then nothing moves.
			if(Tarakan.Step())
			{
				// With Speed 0.1 this runs 10 times, moving one tile. The lines after the loop
				// then set the creature exactly on the grid cell and redraw it there.
				for(int i=0;i<1/Tarakan.GetSpeed();i++)
				{
					Tarakan.Step(Tarakan.GetSpeed());
					RoachMaze.Image=DrawMaze(Tarakan.FloatX,Tarakan.FloatY,0);
					RoachMaze.Update();
				}
			}
			Tarakan.FloatX=Tarakan.GetX();
			Tarakan.FloatY=Tarakan.GetY();
			RoachMaze.Image=DrawMaze(Tarakan.GetX(),Tarakan.GetY(),0);
			OutputResults();
		}
	}
}
