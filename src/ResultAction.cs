global using ResultAction = MapController.ResultAction;
