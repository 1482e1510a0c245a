using System;
using System.IO;

namespace Sydenix
{
	public class Utils
	{
		public void Wait(int Mseconds)
		{
			DateTime d = DateTime.Now.AddMilliseconds(Mseconds);
			// This is a busy loop, so the thread stays occupied for the whole wait.
			do {} while (DateTime.Now<d);
		}
	}

	/// <summary>
	/// Класс лабиринта
	/// </summary>
	public class Lab
	{
		/// <summary>
		/// Ширина карты
		/// </summary>
		public int MAP_WIDTH;
		/// <summary>
		/// Высота карты
		/// </summary>
		public int MAP_HEIGHT;
		/// <summary>
		/// Максимальный обзор таракана
		/// </summary>
		public int MAX_VIEW;
		/// <summary>
		/// Координата X Таракана
		/// </summary>
		public int RoachX;
		/// <summary>
		/// Координата Y Таракана
		/// </summary>
		public int RoachY;
		/// <summary>
		/// Карта
		/// "0" - возможность перемещения
		/// "1" - стена
		/// </summary>
		public string[] Map;
		/// <summary>
		/// Конструктор лабиринта, загружает карту из файла
		/// </summary>
		/// <param name="MapPath">Путь к карте в файловой системе</param>
		public Lab(string MapPath)
		{
			StreamReader MapFile=File.OpenText(MapPath);//Файл с картой
			// The map file layout is four skipped lines, then view range, X and Y, each value
			// preceded by one skipped line, and then the grid rows.
			for(int i=0;i<4;i++)//Пропускаем не нужные строки
				MapFile.ReadLine();
			MAX_VIEW=Convert.ToInt32(MapFile.ReadLine());
			MapFile.ReadLine();
			RoachX=Convert.ToInt32(MapFile.ReadLine());
			MapFile.ReadLine();
			RoachY=Convert.ToInt32(MapFile.ReadLine());
			MapFile.ReadLine();
			string TempMap=MapFile.ReadToEnd();//Заносим карту в TempMap
			MapFile.Close();
			// Splitting on '\n' leaves a trailing '\r' on CRLF rows. That is why the width is
			// taken as length minus one. A line end after the last row is trimmed first, so it adds
			// no empty row.
			Map=TempMap.TrimEnd('\r','\n').Split('\n');//Разбиваем по строкам и заносим в Map
			MAP_HEIGHT=Map.Length;//Записываем высоту
			MAP_WIDTH=Map[0].Length-1;//Записываем длину
		}

		/// <summary>
		/// Функция, определяющая длину стены на пути таракана (+ доп. клетка, т.к. в этой клетке стена)
		/// </summary>
		/// <param name="X">Координата X Таракана</param>
		/// <param name="Y">Координата Y Таракана</param>
		/// <param name="Dir">Направление взгляда Таракана (Вверх, вниз, вправо, влево)</param>
		/// <returns>Int длина пути</returns>
		public int GetWall(int X,int Y,int Dir)//Возвращает длину стены на пути таракана (+ доп. клетка, т.к. в этой клетке стена)
		{
			int WallLen;
			switch(Dir)
			{
				case 0:
					//проверка вверх
					for(WallLen=Y;WallLen>=Y-MAX_VIEW&&WallLen>=0;WallLen--)
						if(Map[WallLen][X]=='1') return Y-WallLen;

					// If no wall is found within view, the result is 1 at the grid edge and -1
					// otherwise.
					if(Y==0) return 1;//Если у самой верхней границы стена
					break;
				case 1:
					//проверка вправо
					for(WallLen=X;WallLen<=X+MAX_VIEW&&WallLen<MAP_WIDTH;WallLen++)
						if(Map[Y][WallLen]=='1') return WallLen-X;

					if(X==MAP_WIDTH-1)return 1;//Если у самой правой границы стена
					break;
				case 2:
					//проверка вниз
					for(WallLen=Y;WallLen<=Y+MAX_VIEW&&WallLen<MAP_HEIGHT;WallLen++)
						if(Map[WallLen][X]=='1')return WallLen-Y;
					if(Y==MAP_HEIGHT-1)return 1;//Если у самой нижней границы стена
					break;
				case 3:
					//проверка влево
					for(WallLen=X;WallLen>=X-MAX_VIEW&&WallLen>=0;WallLen--)
						if(Map[Y][WallLen]=='1')return X-WallLen;
					if(X==0)return 1;//Если у самой левой границы стена
					break;
				default:
					break;
			}
			return -1;
		}
		/// <summary>
		/// Функция, определяющая возможно ли идти дальше, в выбранном направлении
		/// </summary>
		/// <param name="X">Координата X Таракана</param>
		/// <param name="Y">Координата Y Таракана</param>
		/// <param name="Dir">Направление взгляда Таракана (Вверх, вниз, вправо, влево)</param>
		/// <returns></returns>
		public bool CanGo(int X,int Y,int Dir)
		{
			switch(Dir)
			{
			case 0:
				//Вверх
				if(Y==0)return false;
				// Only '0' counts as walkable, so any other tile character blocks movement.
				return (Map[Y-1][X]=='0');
			case 1:
				//Вправо
				if(X+1==MAP_WIDTH)return false;
				return (Map[Y][X+1]=='0');
			case 2:
				//Вниз
				if(Y+1==MAP_HEIGHT)return false;
				return (Map[Y+1][X]=='0');
			case 3:
				//Влево
				if(X==0)return false;
				return (Map[Y][X-1]=='0');
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// Класс Таракана
	/// </summary>
	public class Roach
	{
		/// <summary>
		/// Направление таракана
		/// 0 - up
		/// </summary>
		private int Direction;
		/// <summary>
		/// Координата X таракана (целая)
		/// </summary>
		private int CoordX;
		/// <summary>
		/// Координата Y таракана
		/// </summary>
		private int CoordY;
		/// <summary>
		/// Координата X таракана (плавающая)
		/// </summary>
		public float FloatX;
		/// <summary>
		/// Координата Y таракана (плавающая)
		/// </summary>
		public float FloatY;
		/// <summary>
		/// Скорость таракана
		/// </summary>
		private float Speed;
		/// <summary>
		/// Лабиринт
		/// </summary>
		private Lab Maze;
		/// <summary>
		/// Конструктор таракана
		/// </summary>
		/// <param name="Labirint">Лабиринт, в котором живет таракан</param>
		public Roach(Lab Labirint)
		{
			FloatX=CoordX=Labirint.RoachX;
			FloatY=CoordY=Labirint.RoachY;
			Speed=0.1f;
			// The creature starts facing right. Direction 0 is up, 1 right, 2 down, 3 left.
			Direction=1;
			Maze=Labirint;
		}
		/// <summary>
		/// Private,Метод,определяющий поворот
		/// </summary>
		/// <param name="Angle">Величина поворота</param>
		private void RotateNum(int Angle)
		{
			// In C#, % keeps the sign of the dividend, so a left turn from 0 gives -1. The switch
			// maps that into 0..3.
			Direction=(Direction+Angle)%4;
			switch(Direction)//Избавляемся от нехороших значений
			{
				case -1:
					Direction=3;
					break;
				case -2:
					Direction=2;
					break;
				case -3:
					Direction=1;
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Шагнуть
		/// </summary>
		/// <returns>Удачно или нет</returns>
		public bool Step()
		{
			if(Maze.CanGo(CoordX,CoordY,Direction))
			{
				switch(Direction)
				{
				case 0:
					// The postfix operator stores the old cell in the float coordinate before the
					// integer one changes, which gives the smooth step its start point.
					FloatY=CoordY--;
					break;
				case 1:
					FloatX=CoordX++;
					break;
				case 2:
					FloatY=CoordY++;
					break;
				case 3:
					FloatX=CoordX--;
					break;
				}
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Плавный шаг
		/// </summary>
		/// <param name="Shag">Величина шага</param>
		public void Step(float Shag)
		{
			// This moves only the float position, with no wall check and no change to the cell.
			switch(Direction)
			{
				case 0:
					FloatY-=Shag;
					break;
				case 1:
					FloatX+=Shag;
					break;
				case 2:
					FloatY+=Shag;
					break;
				case 3:
					FloatX-=Shag;
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Повернуть налево
		/// </summary>
		public void TurnLeft()
		{
			RotateNum(-1);
		}
		/// <summary>
		/// Повернуть направо
		/// </summary>
		public void TurnRight()
		{
			RotateNum(1);
		}
		/// <summary>
		/// Повернуть на заданное число четвертей оборота
		/// </summary>
		/// <param name="Dir">Сила поворота</param>
		public void Turn(int Dir)
		{
			RotateNum(Dir);		
		}
		public void TurnTo(int Dir)
		{
			// The value is stored unchecked, so anything outside 0..3 makes Step and CanGo do
			// nothing.
			Direction=Dir;
		}
		/// <summary>
		/// Получить координату X
		/// </summary>
		/// <returns></returns>
		public int GetX()
		{
			return CoordX;
		}
		/// <summary>
		/// Получить координату Y
		/// </summary>
		/// <returns></returns>
		public int GetY()
		{
			return CoordY;
		}
		/// <summary>
		/// Получить скорость
		/// </summary>
		/// <returns></returns>
		public float GetSpeed()
		{
			return Speed;
		}
		/// <summary>
		/// Получить направление
		/// </summary>
		/// <returns></returns>
		public int GetDir()
		{
			return Direction;
		}
	}
}
