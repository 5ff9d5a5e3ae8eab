/*
 * Contract for a choosable action entry: show, select, activate, transparency, cleanup, position
 * and a chosen event.
 */
using UnityEngine;

public interface ActionItem
{
    event ActionItemUnity.ActionChosedEvent OnActionChosed;

    void SetTransparent(bool transparent);

    void SetSelected(bool selected);

    void SetActive(bool actionActive);

    void Show(bool show);

    void Cleanup();

    Vector3 GetPosition();
}
