/*
 * Forwards mouse hover, drag-area and selection calls to whichever listener interfaces the
 * assigned target component implements. Each method casts target anew, so a call the target does
 * not support is silently ignored: queries return false and the command model is null.
 */
using UnityEngine;

//mouse2Dで使用するinターゲットのクラス

public class UnitMouseEventTarget : MonoBehaviour {

	/// <summary>
	/// Assign a component that implements one or more of the listener interfaces; with a null
	/// target every query returns false and every notification does nothing.
	/// </summary>
	public MonoBehaviour target;

	/// <summary>
	/// True only when target implements IMouseOnPointListener and that listener itself reports
	/// having one.
	/// </summary>
	public bool HasPointListener(){
		IMouseOnPointListener listener=target as IMouseOnPointListener;
		return listener!=null&&listener.HasPointListener();
	}

	//onpoint系
	public void OnPointEnter(){
		IMouseOnPointListener listener = target as IMouseOnPointListener;
		if (listener != null) listener.OnPointEnter ();
	}

	public void OnPointExit(){
		IMouseOnPointListener listener=target as IMouseOnPointListener;
		if(listener!=null)listener.OnPointExit();

	}



	//ondrag系
	public bool IsDragSelectable(){
		IMouseOnDragListener listener=target as IMouseOnDragListener;
		return listener!=null&&listener.IsDragSelectable();
	}



	public void OnEnterDragArea(){
		IMouseOnDragListener listener=target as IMouseOnDragListener;
		if(listener!=null)listener.OnEnterDragArea();

	}
	public void OnExitDragArea(){
		IMouseOnDragListener listener=target as IMouseOnDragListener;
		if(listener!=null)listener.OnExitDragArea();

	}

	//onselect系
	public bool IsSelectable(){
		IMouseOnSelectListener listener=target as IMouseOnSelectListener;

		return listener!=null&&listener.IsSelectable();
	}


	public void OnSelect(){
		IMouseOnSelectListener listener =target as IMouseOnSelectListener;
		
		if (listener != null) listener.OnSelect ();
		

	}

	public void OnUnselect(){
		IMouseOnSelectListener listener =target as IMouseOnSelectListener;

		if (listener != null) listener.OnUnselect ();

	}

	//commmand model
	public IMouseCommandTargetModel GetCommandTargetModel(){
		// Returns null rather than throwing when target does not implement IMouseCommandTarget.
		IMouseCommandTarget listener=target as IMouseCommandTarget;

		if(listener!=null){
			return listener.GetCommandTargetModel();
		}

		return null;



	}




}
