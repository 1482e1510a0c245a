/*
 * Tests a roach maze program in two ways. FormTests builds Form1 and clicks its buttons, then
 * reads the OutputLabel text and samples pixels of the RoachMaze image. RuleTests calls Lab and
 * Roach directly on the same sample map. Form1's constructor shows a modal map dialog, so every
 * window is built while a timer from Answer is running to fill in that dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sydenix;
using Xunit;

namespace Roach.Tests
{
	public class FormTests
	{
		/// <summary>
		/// Shared with RuleTests, so sample.klz must sit beside the test binaries.
		/// </summary>
		internal static readonly string MapPath=Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"sample.klz");
		static readonly int RoachColor=Color.FromArgb(0,0,0).ToArgb();
		static readonly int WallColor=Color.FromArgb(128,128,128).ToArgb();

		/// <summary>
		/// Searches depth-first and returns the first control that matches both the type and the
		/// exact Text, or null if none matches.
		/// </summary>
		static Control Find(Control Parent,Type Kind,string Text)
		{
			foreach(Control Child in Parent.Controls)
			{
				if(Kind.IsInstanceOfType(Child)&&Child.Text==Text)
					return Child;
				Control Found=Find(Child,Kind,Text);
				if(Found!=null)
					return Found;
			}
			return null;
		}

		// Answers the map dialog from inside its modal loop: opens Map, or cancels when Map is null.
		static Timer Answer(string Map)
		{
			// A Windows Forms timer ticks on the UI thread, so it still fires inside the dialog's
			// modal loop, checking every 100 ms.
			Timer Answer=new Timer();
			Answer.Interval=100;
			Answer.Tick+=delegate
			{
				foreach(Form Dialog in Application.OpenForms)
					if(Dialog.Text=="Открытие карты")
					{
						// Stopped before clicking, so a later tick cannot answer the same dialog a
						// second time.
						Answer.Stop();
						if(Map!=null)
							Find(Dialog,typeof(ComboBox),"").Text=Map;
						((Button)Find(Dialog,typeof(Button),Map!=null?"Open":"Cancel")).PerformClick();
						return;
					}
			};
			Answer.Start();
			return Answer;
		}

		// Opens the sample map through the dialog, then shows the window.
		static Form1 OpenSample()
		{
			Form1 Window;
			// The timer is disposed only after the constructor returns, which is once the dialog
			// has been answered.
			using(Answer(MapPath))
				Window=new Form1();
			Window.Show();
			return Window;
		}

		static string State(Form1 Window)
		{
			return Window.Controls.Find("OutputLabel",true)[0].Text;
		}

		static void Press(Form1 Window,string Name)
		{
			((Button)Window.Controls.Find(Name,true)[0]).PerformClick();
		}

		static int Tile(Form1 Window,int X,int Y,int Dx)
		{
			Bitmap Picture=(Bitmap)((PictureBox)Window.Controls.Find("RoachMaze",true)[0]).Image;
			// Samples the pixel Dx pixels into tile column X, on the vertical middle of tile row
			// Y.
			return Picture.GetPixel(X*Window.TileSize+Dx,Y*Window.TileSize+Window.TileSize/2).ToArgb();
		}

		[Fact]
		public void StartShowsMazeRoachAndState()
		{
			using(Form1 Window=OpenSample())
			{
				Assert.Equal("Состояние Таракана:\nx:0 y:1\nНаправление:1\nСтена сверху:-1\nСтена справа:2\nСтена снизу:-1\nСтена слева:1",State(Window));
				Assert.Equal(RoachColor,Tile(Window,0,1,24));
				Assert.Equal(WallColor,Tile(Window,2,1,24));
			}
			string Ended=Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"ended.klz");
			// Adding a trailing CRLF still gives a height of 6, so the extra line break is not
			// counted as a maze row.
			File.WriteAllText(Ended,File.ReadAllText(MapPath)+"\r\n");
			Assert.Equal(6,new Lab(Ended).MAP_HEIGHT);
			// Cancelling the dialog ends the program without running the window.
			using(Answer(null))
				typeof(Form1).GetMethod("Main",BindingFlags.NonPublic|BindingFlags.Static).Invoke(null,null);
		}

		[Fact]
		public void StepMovesOneCellAndStopsAtWall()
		{
			using(Form1 Window=OpenSample())
			{
				Press(Window,"GoButton");
				Assert.Contains("x:1 y:1\n",State(Window));
				// The second step leaves the position at x:1, because the cell at x:2 draws in the
				// wall colour.
				Press(Window,"GoButton");
				Assert.Contains("x:1 y:1\n",State(Window));
				Assert.Equal(RoachColor,Tile(Window,1,1,24));
				// Dx of 1 samples just inside the left edge of the wall tile.
				Assert.Equal(WallColor,Tile(Window,2,1,1));
			}
		}

		[Fact]
		public void TurnLeftWrapsFromUpToLeft()
		{
			using(Form1 Window=OpenSample())
			{
				// Direction 1 goes to 0, then wraps round to 3.
				Press(Window,"TurnLeft");
				Assert.Contains("\nНаправление:0\n",State(Window));
				Press(Window,"TurnLeft");
				Assert.Contains("\nНаправление:3\n",State(Window));
			}
		}

		[Fact]
		public void TurnRightGoesRoundToUp()
		{
			using(Form1 Window=OpenSample())
			{
				// Direction 1 steps through 2 and 3, then wraps to 0.
				Press(Window,"TurnRight");
				Assert.Contains("\nНаправление:2\n",State(Window));
				Press(Window,"TurnRight");
				Press(Window,"TurnRight");
				Assert.Contains("\nНаправление:0\n",State(Window));
			}
		}
	}

	public class RuleTests
	{
		/// <summary>
		/// Loaded once and shared by every test in this class.
		/// </summary>
		static readonly Lab Maze=new Lab(FormTests.MapPath);

		[Fact]
		public void GetWallSeesWallsWithinViewAndMapEdges()
		{
			Assert.Equal(2,Maze.GetWall(2,3,0));
			Assert.Equal(2,Maze.GetWall(3,3,2));
			Assert.Equal(-1,Maze.GetWall(2,3,1));
			Assert.Equal(1,Maze.GetWall(7,0,0));
			Assert.Equal(1,Maze.GetWall(7,0,1));
			Assert.Equal(1,Maze.GetWall(0,5,2));
		}

		[Fact]
		public void CanGoStopsAtMapEdges()
		{
			// Each call stands on a corner cell and faces straight off the map.
			Assert.False(Maze.CanGo(0,0,0));
			Assert.False(Maze.CanGo(7,5,1));
			Assert.False(Maze.CanGo(0,5,2));
			Assert.False(Maze.CanGo(0,0,3));
		}

		[Fact]
		public void TurnBackwardsByTwoOrThreeQuarters()
		{
			Sydenix.Roach Tarakan=new Sydenix.Roach(Maze);
			Tarakan.TurnTo(0);
			// Negative turns wrap modulo 4: 0-2 gives 2, and 0-3 gives 1.
			Tarakan.Turn(-2);
			Assert.Equal(2,Tarakan.GetDir());
			Tarakan.TurnTo(0);
			Tarakan.Turn(-3);
			Assert.Equal(1,Tarakan.GetDir());
		}
	}
}
